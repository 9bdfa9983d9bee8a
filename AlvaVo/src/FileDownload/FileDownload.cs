/*
 * Forwards download requests to whichever FileDownloadBehavior the caller installed through
 * SetDownloadBehavior, so the download strategy can be swapped without changing callers.
 * SetDownloadBehavior must run first: until a behavior is set, both PerformDownload overloads
 * return -1 and download nothing.
 */
using System;

namespace AlvaVo.FileDownload
{
    // 处理文件下载
    class FileDownload
    {
        private FileDownloadBehavior _fileDownloadBehavior;

        /// <summary>
        /// 设置下载的方式
        /// </summary>
        /// <param name="fdb"></param>
        /// <returns></returns>
        public bool SetDownloadBehavior(FileDownloadBehavior fdb)
        {
            // A null behavior is rejected with false and any behavior set earlier stays in place.
            if (fdb == null)
            {
                return false;
            }

            bool bRet = true;
            try
            {
                _fileDownloadBehavior = fdb;
            }
            catch (Exception)
            {
                bRet = false;
            }

            return bRet;
        }
        /// <summary>
        /// 执行下载
        /// </summary>
        /// <returns></returns>
        public int PerformDownload(
            string host,
            string port,
            string baseUrl,
            string fileUrl,
            string storagePath,
            string md5)
        {
            int ret = 0;
            if (_fileDownloadBehavior != null)
            {
                // The behavior's int result is returned unchanged, so its meaning is whatever that
                // DownloadFile defines.
                ret = _fileDownloadBehavior.DownloadFile(host, port, baseUrl, fileUrl, storagePath, md5);
            }
            else
            {
                ret = -1;
            }

            return ret;
        }
        public int PerformDownload(
            string fileUrl,
            string storagePath,
            string md5)
        {
            int ret = 0;
            if (_fileDownloadBehavior != null)
            {
                // A null or empty md5 selects the overload without a checksum, whose bool result
                // is mapped to 0 for true and -1 for false.
                if (!string.IsNullOrEmpty(md5))
                {
                    ret = _fileDownloadBehavior.DownloadFile(fileUrl, storagePath, md5);
                }
                else
                {
                    ret = _fileDownloadBehavior.DownloadFile(fileUrl, storagePath) ? 0 : -1;
                }
            }
            else
            {
                ret = -1;
            }

            return ret;
        }
    }
}
