namespace SolroRa.Utils
{
    public class Md5Check
    {
        public bool IsValidFile(string path, string md5)
        {
            return FileHelper.IsValidFile(path, md5);
        }
    }
}
