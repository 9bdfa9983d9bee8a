namespace SolroRa.FileDownload
{
    abstract class FileDownloadBehavior
    {
        public abstract int DownloadFile(string host, string port, string baseUrl, string fileUrl, string storagePath, string md5);
        public abstract int DownloadFile(string fileUrl, string storagePath, string md5);
        public abstract bool DownloadFile(string romatePath, string localPath);
    }
}
