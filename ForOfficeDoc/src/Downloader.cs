/*
 * Downloads a URL into a temporary file in fixed-size HTTP range chunks, so a transfer can resume
 * from the bytes already on disk. Callers set FileName, which derives the temporary name. They
 * then call Init, which opens that file for appending and takes its length as the resume point.
 * After that they call Download() repeatedly until IsFinished. Each call fetches the total size
 * once, requests the next Step bytes and appends them through the shared FileStream, advancing
 * CurrentSize. Dispose closes that stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace ForOfficeDoc
{
    public class Downloader : IDisposable
    {
        private static string defaultDirectory;
        public static string DefaultDirectory
        {
            get { return defaultDirectory; }
            set { defaultDirectory = value; }
        }

        private string url;
        private string tempName;
        public string TempName
        {
            get { return tempName; }
            set { tempName = value; }
        }
        private string fileName;
        public string FileName
        {
            get { return fileName; }
            // At most one double quote is removed from each end. For example, "a.doc" (with
            // quotes) becomes a.doc and TempName becomes downinga.doc. Setting TempName afterwards
            // overrides this.
            set
            {
                fileName = value;
                if (fileName.StartsWith("\""))
                {
                    fileName = fileName.Substring(1, fileName.Length - 1);
                }
                if (fileName.EndsWith("\""))
                {
                    fileName = fileName.Substring(0, fileName.Length - 1);
                }
                tempName = "downing" + fileName;
            }
        }
        private bool isFinished;
        public bool IsFinished
        {
            get { return isFinished; }
        }

        private long totalSize;
        public long TotalSize
        {
            get { return totalSize; }
        }
        private long currentSize;
        public long CurrentSize
        {
            get { return currentSize; }
            set { currentSize = value; }
        }

        /// <summary>
        /// Percentage from 0 to 100 of the bytes on disk; for example, 150000 of 300000 gives 50.
        /// Returns 0 until the total size is known.
        /// </summary>
        public float CurrentProgress
        {
            get
            {
                if (totalSize != 0)
                {
                    return currentSize * 100.0f / totalSize;
                }
                else
                {
                    return 0f;
                }
            }
        }

        public string mycookie { get; set; }

        private string filePath;
        private string directory;
        public string Directory
        {
            get { return directory; }
            set { directory = value; }
        }

        public string FilePath
        {
            get { return filePath; }
        }

        /// <summary>
        /// Number of bytes requested per Download() call; each call covers CurrentSize through
        /// CurrentSize + Step - 1.
        /// </summary>
        private long step = 128 * 1024; // 128KB
        public long Step
        {
            get { return step; }
            set { step = value; }
        }


        private int bufferSize = 32 * 1024; // 32KB
        public int BufferSize
        {
            get { return bufferSize; }
            set
            {
                // Values of zero or less are ignored, and the previous size is kept.
                if (value > 0)
                {
                    bufferSize = value;
                }
            }
        }

        private System.IO.FileStream fs;

        public Downloader(string url, string directory)
        {
            this.url = url;
            this.directory = directory;
        }

        /// <summary>
        /// Must run after FileName is set, because the path is built from TempName. Returns without
        /// opening anything when the URL is empty or the combined path falls outside the directory.
        /// Errors are only logged, so fs may remain null, and then Download() returns false.
        /// </summary>
        public void Init()
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                { return; }
                string path = Path.Combine(directory, tempName);
                if (!IsInsideDirectory(directory, path))
                { return; }
                filePath = path;

                // 打开上次下载的文件或新建文件
                fs = new FileStream(filePath, FileMode.Append, FileAccess.Write);

                // Append mode positions the stream at the end of any earlier partial file, so its
                // length is the resume offset.
                currentSize = fs.Length;
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog(ex.Message);
            }
        }

        public bool Download()
        {
            bool isSuccesed = true;
            try
            {
                long from = currentSize;

                if (from < 0)
                {
                    from = 0;
                }

                // The total size is fetched only on the first call, using a separate request.
                if (totalSize == 0)
                {
                    GetTotalSize();
                }

                // Example: with Step 131072, CurrentSize 262144 and TotalSize 300000, to = 393215,
                // which is clipped to 299999, the last byte index.
                long to = currentSize + step - 1;
                if (to >= totalSize && totalSize > 0)
                {
                    to = totalSize - 1;
                }
                // Any exception, including the one rethrown by the range overload, becomes a false
                // return.
                Download(from, to);
            }
            catch (Exception ex)
            {
                isSuccesed = false;
            }
            return isSuccesed;

        }

        public void Download(long from, long to)
        {
            InfoLog.WriteLog(Convert.ToString(from) + '_' + Convert.ToString(to));
            // Reaching or passing the total size marks the download finished without sending
            // another request.
            if (from >= totalSize || currentSize >= totalSize)
            {
                isFinished = true;
                InfoLog.WriteLog("下载成功~！");
                return;
            }

            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                if(url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // Replaces the process-wide certificate callback, so the rule applies to every
                    // HTTPS request in the process.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                    request = WebRequest.Create(url) as HttpWebRequest;
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(url) as HttpWebRequest;
                }
                request.Method = "GET";
                request.Headers.Add("Cookie", mycookie);
                // Both range bounds are inclusive, matching the from and to values computed in
                // Download().
                request.AddRange("bytes", from, to);

                response = (HttpWebResponse)request.GetResponse();

                // download
                if (response != null)
                {
                    byte[] buffer = this.Buffer;
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            int tempSize = 0;
                            int readSize = stream.Read(buffer, 0, buffer.Length);

                            // The whole response body is copied in BufferSize pieces; CurrentSize
                            // advances only after the body has been fully read.
                            while (readSize > 0)
                            {
                                fs.Write(buffer, 0, readSize);
                                tempSize += readSize;
                                readSize = stream.Read(buffer, 0, buffer.Length);
                            }

                            currentSize += tempSize;

                            // A response without Content-Range means the server sent the whole
                            // file instead of the requested range, so the transfer is treated as
                            // complete.
                            if (response.Headers["Content-Range"] == null)
                            {
                                isFinished = true;
                            }

                            stream.Close();
                        }

                        response.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog(ex.Message);
                // Rethrown so that Download() can report the failure.
                throw;
            }
        }

        /// <summary>
        /// Normalizes both paths and compares the prefix case-insensitively. The trailing separator
        /// stops C:\data from accepting C:\database\x, and C:\data\..\x normalizes to C:\x, so it
        /// is rejected.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts a server certificate only when no SSL policy errors were reported.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Sends a plain GET and reads only Content-Length before closing the response, so the body
        /// is not downloaded here.
        /// </summary>
        public void GetTotalSize()
        {
            HttpWebRequest request = null;
            if (url.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
                request = WebRequest.Create(url) as HttpWebRequest;
                request.ProtocolVersion = HttpVersion.Version10;
            }
            else
            {
                request = WebRequest.Create(url) as HttpWebRequest;
            }
            request.Headers.Add("Cookie", mycookie);
            WebResponse response = request.GetResponse();
            totalSize = response.ContentLength;
            response.Close();
        }

        /// <summary>
        /// Allocates a new array on every access; the range download reads it once per request.
        /// </summary>
        private byte[] Buffer
        {
            get
            {
                if (bufferSize <= 0)
                {
                    bufferSize = 32 * 1024;
                }
                return new byte[bufferSize];
            }
        }

        public void Dispose()
        {
            if (fs != null)
            {
                fs.Close();
            }
        }

    }
}
