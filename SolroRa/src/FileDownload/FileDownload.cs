/*
 * Passes file downloads to a replaceable FileDownloadBehavior held in one field. Callers set the
 * behavior first with SetDownloadBehavior and then call PerformDownload. Each PerformDownload
 * overload returns -1 while no behavior is set; otherwise it returns the behavior's own status.
 */
namespace SolroRa.FileDownload
{
    using System;
    /// <summary>
    /// 文件下载
    /// </summary>
    class FileDownload
    {
        private FileDownloadBehavior _fileDownloadBehavior;
        /// <summary>
        /// 设置下载方式
        /// </summary>
        /// <param name="fdb"></param>
        /// <returns></returns>
        public bool SetDownloadBehavior(FileDownloadBehavior fdb)
        {
            // A null behavior is refused with false, and any behavior set earlier stays in place.
            if (fdb == null) return false;
            bool success = true;
            try
            {
                _fileDownloadBehavior = fdb;
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

        public int PerformDownload(string host,string port, string baseUrl, string fileUrl, string storagePath, string md5)
        {
            int returnValue;
            if (_fileDownloadBehavior != null)
            {
                returnValue = _fileDownloadBehavior.DownloadFile(host, port, baseUrl, fileUrl, storagePath, md5);

            }
            else
            {
                returnValue = -1;
            }
            return returnValue;
        }

        public int PerformDownload(string fileUrl, string storagePath, string md5)
        {
            int returnValue;

            if (_fileDownloadBehavior != null)
            {
                // With a hash given, the behavior's int result is passed back unchanged. Without
                // one, the bool overload is used and mapped to 0 for success and -1 for failure.
                if (!string.IsNullOrEmpty(md5))
                {
                    returnValue = _fileDownloadBehavior.DownloadFile(fileUrl, storagePath, md5);
                }
                else
                {
                    bool success = _fileDownloadBehavior.DownloadFile(fileUrl, storagePath);
                    returnValue = success ? 0 : -1;
                }
            }
            else
            {
                returnValue = -1;
            }
            return returnValue;
        }

    }
}
