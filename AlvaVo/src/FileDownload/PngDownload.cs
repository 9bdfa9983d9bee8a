using System;
using System.IO;
using System.Net;
using System.Net.Security;

namespace AlvaVo.FileDownload
{
    class PngDownload
    {
        public bool DownloadFile(string romatePath, string localPath, ref bool createNewFile, string append = "")
        {
            bool flag = true;
            FileStream fs = null;
            HttpWebResponse httpRep = null;
            Stream s = null;
            HttpWebRequest httpReq = null;
            byte[] bBuffer = new byte[32768];
            long num = 0L;
            int num2 = 0;
            createNewFile = true;
            try
            {
                string strUrl = romatePath;
                if (!string.IsNullOrEmpty(append))
                {
                    if (strUrl.IndexOf("?", StringComparison.Ordinal) != -1)
                    {
                        strUrl = strUrl + "&" + (append.StartsWith("&") ? append.Substring(1) : append);
                    }
                    else
                    {
                        strUrl = strUrl + "?" + (append.StartsWith("?") ? append.Substring(1) : append);
                    }
                }
                httpReq = (HttpWebRequest) WebRequest.Create(strUrl);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback =
                        RibbonMain.CheckValidationResult;
                    httpReq.ProtocolVersion = HttpVersion.Version10;
                }
                httpReq.Proxy = null;
                httpReq.Timeout = 10000;
                httpReq.ReadWriteTimeout = 30000;
                httpRep = (HttpWebResponse) httpReq.GetResponse();
                s = httpRep.GetResponseStream();
                long contentLength = httpRep.ContentLength;
                if (File.Exists(localPath))
                {
                    FileInfo finfo = new FileInfo(localPath);
                    if (finfo.Length == contentLength)
                    {
                        createNewFile = false;
                    }
                }
                if (createNewFile)
                {
                    Utils.FileHelper.CreateFilePath(localPath);
                    fs = new FileStream(localPath, FileMode.Create, FileAccess.Write);
                    while (s != null && (num2 = s.Read(bBuffer, 0, bBuffer.Length)) > 0)
                    {
                        fs.Write(bBuffer, 0, num2);
                        num += (long) num2;
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                flag = false;
            }
            catch (Exception e)
            {
                Utillity.InfoLog.write("DownloadPngFile发生异常: " + e.Message, true);
                flag = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                }
                if (httpReq != null)
                {
                    httpReq.Abort();
                }
                if (s != null)
                {
                    s.Close();
                }
                if (httpRep != null)
                {
                    httpRep.Close();
                }
            }
            return flag;
        }
    }
}
