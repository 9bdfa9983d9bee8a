// MD5 check of a downloaded file (the check itself is FileHelper.IsValidFile).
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
