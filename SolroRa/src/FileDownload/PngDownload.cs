/*
 * Downloads a file over HTTP or HTTPS to a local path, optionally appending extra query text to
 * the URL. The request is sent before the local file is checked, because the server's
 * Content-Length is needed for the comparison. When an existing local file has the same byte
 * length, writing is skipped. If RibbonMain.protocol is HTTPS, a process-wide certificate callback
 * is installed and HTTP/1.0 is used. Failures are logged through InfoLog and returned as false.
 * createNewFile tells the caller whether the file was rewritten.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading;
using SolroRa.Utillity;
using SolroRa.Utils;

namespace SolroRa.FileDownload
{
    class PngDownload
    {
        /// <summary>
        /// 文件下载 From HTTP.
        /// </summary>
        /// <param name="romatePath"></param>
        /// <param name="localPath"></param>
        /// <param name="createNewFile"></param>
        /// <param name="append"></param>
        /// <returns></returns>
        public bool DownloadFile(string romatePath, string localPath, ref bool createNewFile
            , string append = "")
        {
            bool success = true;
            FileStream fs = null;
            HttpWebResponse response = null;
            Stream ns = null;
            HttpWebRequest request = null;

            // 32 KB copy buffer, reused for every read.
            byte[] bytes = new byte[32768];
            long receiveTotalSize = 0;
            int readSize = 0;

            /*
             * 从服务器获取的文件可能已经存在，但是损坏，这个时候需要重新下载，此时返回createNewFile=false时生成的文件应该和服务器的文件一致，
             */
            createNewFile = true;

            try
            {
                string remoteUrl = romatePath;

                // Example: "a.png?x=1" with append "&v=2" gives "a.png?x=1&v=2", and "a.png" with
                // append "v=2" gives "a.png?v=2". A leading '&' or '?' on append is dropped so it
                // is not doubled.
                if (!string.IsNullOrEmpty(append))
                {
                    if (remoteUrl.IndexOf("?", StringComparison.Ordinal) != -1)
                    {
                        remoteUrl = remoteUrl + "&" + (append.StartsWith("&") ? append.Substring(1) : append);
                    }
                    else
                    {
                        remoteUrl = remoteUrl + "?" + (append.StartsWith("?") ? append.Substring(1) : append);
                    }
                }

                request = (HttpWebRequest)WebRequest.Create(remoteUrl);

                //是https，进行服务器证书校验
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // This sets a static property, so the callback applies to every later request
                    // in the process, not only to this one.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }

                request.Proxy = null;//禁用代理
                request.Timeout = 10000;//连接超时时间
                request.ReadWriteTimeout = 30000;//读写超时时间

                response = (HttpWebResponse)request.GetResponse();
                ns = response.GetResponseStream();
                // ContentLength is -1 when the server sends no length, and a local file can never
                // match that, so in that case the file is always rewritten.
                long totalSize = response.ContentLength;//获取文件大小

                //文件大小相等，则说明本地和服务器是一样的，没必要创建下载
                if (File.Exists(localPath))
                {
                    FileInfo downloadFileSize = new FileInfo(localPath);
                    if (downloadFileSize.Length == totalSize)
                    {
                        createNewFile = false;
                    }
                }

                if (createNewFile)
                {
                    FileHelper.CreateFilePath(localPath);
                    fs = new FileStream(localPath, FileMode.Create, FileAccess.Write);

                    while (ns != null && (readSize = ns.Read(bytes, 0, bytes.Length)) > 0)
                    {
                        fs.Write(bytes, 0, readSize);
                        receiveTotalSize += readSize;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // A thread abort is not logged and is reported as a false return.
                success = false;
            }
            catch (Exception exceptions)
            {
                InfoLog.write("DownloadPngFile发生异常: " + exceptions.Message);
                success = false;
            }
            finally
            {
                // The file is flushed and closed before the request is aborted and the response is
                // closed, and this runs on every exit path, including failures.
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                }

                if (request != null)
                {
                    request.Abort();
                }
                if (ns != null) ns.Close();
                if (response != null) response.Close();
            }

            return success;
        }
    }
}
