/*
 * Uploads one local file to the server as a multipart/form-data POST and reports the outcome as
 * -1, 0 or 1. Both Upload_Request2 overloads run the same steps: check the inputs, build a header
 * with a KeyPath field carrying the address and then the file part, compute the exact body length,
 * stream the file in 4096-byte chunks with optional progress reports to a form, add the closing
 * boundary, and judge the first line of the response. BasicServer must be set before calling. The
 * overloads also read the static RibbonMain.protocol, RibbonMain.CheckValidationResult and
 * GetWebMessage.Cookiemsg.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using AlvaVo.Interface;
using AlvaVo.Utillity;
using AlvaVo.Views;

namespace AlvaVo.Interfaces
{
    /// <summary>
    /// Its only state is BasicServer, so one instance can serve any number of uploads to the same
    /// server.
    /// </summary>
    public class HttpUploadFile
    {
        /// <summary>
        /// 基础服务器
        /// </summary>
        public string BasicServer { get; set; }

        /// <summary>
        /// -1 参数为空 0 失败 1成功
        /// </summary>
        /// <param name="fileNamePath"></param>
        /// <param name="address"></param>
        /// <param name="form"></param>
        /// <returns></returns>
        public int Upload_Request2(string fileNamePath, string address, CloudUpLoad form = null)
        {
            // -1 means nothing was sent: a missing server, address or path, or a file that does
            // not exist. Network or server failures give 0 instead.
            if (string.IsNullOrEmpty(BasicServer) || string.IsNullOrEmpty(address) || string.IsNullOrEmpty(fileNamePath))
            {
                return -1;
            }

            if (!File.Exists(fileNamePath))
            {
                return -1;
            }
            int result = 0;
            // The last segment is the text after the final backslash, so "C:\data\a.zip" gives
            // "a.zip". With no backslash, LastIndexOf returns -1 and the +1 makes the whole path
            // the name.
            InfoLog.write(address + "\r\n" + fileNamePath + "\r\n" + fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1), true);
            //时间戳
            string strBoundary = "----------" + DateTime.Now.Ticks.ToString("x");
            string postData;
            string url;
            //构建请求
            StringBuilder sbHeader = new StringBuilder();
            // This is the closing delimiter of the body. Its leading CRLF ends the file part. It
            // is encoded now because its length is part of Content-Length.
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + strBoundary + "--\r\n");
            HttpWebRequest httpwebrequest = null;
            WebResponse webresponse = null;
            FileStream fs = null;
            BinaryReader reader = null;
            string fileName = string.Empty;
            try
            {
                // The file is opened inside the try, so a locked or unreadable file is caught and
                // returns 0 rather than throwing to the caller.
                fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                reader = new BinaryReader(fs);
                //上传文件名
                fileName = fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1);
                // First part: a plain form field named KeyPath whose value is the address
                // argument.
                sbHeader.Append("--");
                sbHeader.Append(strBoundary);
                sbHeader.Append("\r\n");
                sbHeader.Append("Content-Disposition: form-data; name=\"");
                sbHeader.Append("KeyPath\";");
                sbHeader.Append("\r\n");
                sbHeader.Append("\r\n");
                sbHeader.Append(address);
                sbHeader.Append("\r\n");
                sbHeader.Append("--");
                sbHeader.Append(strBoundary);
                sbHeader.Append("\r\n");
                // Second part: the file itself, sent under the field name upload_file with the
                // extracted file name. After it come two CRLFs and then the raw bytes.
                sbHeader.Append("Content-Disposition: form-data; name=\"");
                sbHeader.Append("upload_file");
                sbHeader.Append("\"; filename=\"");
                sbHeader.Append(fileName);
                sbHeader.Append("\";");
                sbHeader.Append("\r\n");
                sbHeader.Append("Content-Type: ");
                sbHeader.Append("application/octet-stream");
                sbHeader.Append("\r\n");
                sbHeader.Append("\r\n");
                postData = sbHeader.ToString();
                //首先组织http请求信息
                var postHeaderBytes = System.Text.Encoding.UTF8.GetBytes(postData);//请求头部信息
                // A server "host:8080" without the protocol prefix becomes protocol + "host:8080"
                // + "/" + the fixed upload path. A BasicServer that already starts with the
                // prefix, or ends with "/", is not given a second one.
                url = string.Format("{0}{1}{2}", BasicServer.StartsWith(RibbonMain.protocol) ? BasicServer : RibbonMain.protocol + BasicServer, BasicServer.EndsWith("/") ? "" : "/", "evredor_yy/ypt/uploadres/uploadFile");//提交到一般处理程序请求		
                //获取文件长度 + 提交信息长度 + 分隔符长度
                var length = fs.Length + postHeaderBytes.Length + boundarybytes.Length;
                //设置HttpWebRequest
                httpwebrequest = (HttpWebRequest)WebRequest.Create(new Uri(url));
                // The choice depends on RibbonMain.protocol, not on BasicServer. Setting
                // ServicePointManager.ServerCertificateValidationCallback affects every request
                // the process makes, not just this one.
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = RibbonMain.CheckValidationResult;
                    httpwebrequest.ProtocolVersion = HttpVersion.Version10;
                }
                // The header is counted as UTF-8 bytes, not characters, so non-ASCII file names or
                // addresses still give the right total. The bytes written later must add up to
                // exactly this value.
                httpwebrequest.ContentLength = length;
                httpwebrequest.Method = "POST";
                // With buffering off, the body goes straight to the connection instead of being
                // held in memory. This is why ContentLength has to be known in advance.
                httpwebrequest.AllowWriteStreamBuffering = false;
                // 300000 ms is five minutes. It applies to getting the request stream and the
                // response, not to each write.
                httpwebrequest.Timeout = 300000;
                httpwebrequest.ContentType = "multipart/form-data; boundary=" + strBoundary;
                httpwebrequest.Proxy = null;
                // Sends whatever session cookie GetWebMessage.Cookiemsg holds at call time. Proxy
                // is cleared just above, so the request goes directly to the server.
                httpwebrequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                //读取文件
                var buffer = new byte[4096];
                // The first chunk is read before the connection is opened. Each loop below writes
                // the current chunk, then reads the next, and stops when Read returns 0 at end of
                // file.
                var bytesRead = reader.Read(buffer, 0, 4096);
                long totalBytesRead = 0;
                //开始打包
                Stream stream = httpwebrequest.GetRequestStream();
                //传头部POST信息
                stream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                InfoLog.write("开始发送zip文件", true);
                //传文件
                if (form != null)
                {
                    // Progress is reported at most about once every two seconds, so the form is
                    // not updated for every 4 KB chunk.
                    var changeProgressBarTime = DateTime.Now;
                    while (bytesRead > 0)
                    {
                        stream.Write(buffer, 0, bytesRead);
                        totalBytesRead += bytesRead;
                        //进度条		
                        if ((DateTime.Now - changeProgressBarTime).TotalSeconds > 2)
                        {
                            // The first argument is the maximum and the second is the percentage
                            // so far. For example, 2,048,000 of 4,096,000 bytes gives 50.
                            form.changeProgressBar.Invoke(100, (int)((double)totalBytesRead / fs.Length * 100));
                            changeProgressBarTime = DateTime.Now;
                        }
                        bytesRead = reader.Read(buffer, 0, 4096);
                    }
                    // A final report after the loop, so the bar shows the finished total even if
                    // the last timed update was up to two seconds earlier.
                    form.changeProgressBar.Invoke(100, (int)((double)totalBytesRead / fs.Length * 100));
                }
                else
                {
                    // Without a form, the same copy runs with no byte counting.
                    while (bytesRead > 0)
                    {
                        stream.Write(buffer, 0, bytesRead);
                        bytesRead = reader.Read(buffer, 0, 4096);
                    }
                }
                //写入尾部分隔符
                stream.Write(boundarybytes, 0, boundarybytes.Length);
                // The request stream must be closed, with exactly ContentLength bytes written,
                // before GetResponse can complete the request.
                stream.Close();
                //处理响应
                webresponse = httpwebrequest.GetResponse();
                var s = webresponse.GetResponseStream();
                var sr = new StreamReader(s);
                //读取服务器端返回的消息
                var sReturnString = sr.ReadLine().ToLower();
                s.Close();
                sr.Close();
                // Only the first response line is read and lowercased. Any line containing
                // "success":true counts as success and is checked first.
                if (sReturnString.IndexOf("\"success\":true", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("发送zip文件成功", true);

                    result = 1;
                }
                else if (sReturnString.IndexOf("error", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("发送zip文件失败", true);
                    result = 0;
                }
                else if (sReturnString.IndexOf("false", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("发送zip文件失败", true);
                    result = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure lands here and gives 0: a file error, a timeout, a WebException from
                // GetResponse on an error status, or a NullReferenceException when the response
                // body is empty and ReadLine returns null.
                InfoLog.write("上传失败: " + ex.Message, true);
                result = 0;
            }
            finally
            {
                // The reader is closed first, then the file stream, whether or not the upload
                // succeeded.
                if (reader != null)
                {
                    reader.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            // It stays 0 when the response line contains none of the three markers. In that case
            // no success or failure message is logged.
            return result;
        }

        /// <summary>
        /// -1 参数为空 0 失败 1成功
        /// </summary>
        /// <param name="fileNamePath"></param>
        /// <param name="address"></param>
        /// <param name="form"></param>
        /// <returns></returns>
        public int Upload_Request2(UnionedCloudUploadForm form, string fileNamePath, string address)
        {
            // Same contract and body as the overload above. Here the progress form is a
            // UnionedCloudUploadForm and comes first. Passing null still skips progress reporting.
            if (string.IsNullOrEmpty(BasicServer) || string.IsNullOrEmpty(address) || string.IsNullOrEmpty(fileNamePath))
            {
                return -1;
            }
            if (!File.Exists(fileNamePath))
            {
                return -1;
            }
            int result = 0;
            InfoLog.write(address + "\r\n" + fileNamePath + "\r\n" + fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1), true);
            //时间戳
            string strBoundary = "----------" + DateTime.Now.Ticks.ToString("x");
            string postData;
            string url;
            //构建请求
            StringBuilder sbHeader = new StringBuilder();
            byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + strBoundary + "--\r\n");
            HttpWebRequest httpwebrequest = null;
            WebResponse webresponse = null;
            FileStream fs = null;
            BinaryReader reader = null;
            string fileName = string.Empty;
            try
            {
                fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                reader = new BinaryReader(fs);
                //上传文件名
                fileName = fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1);
                sbHeader.Append("--");
                sbHeader.Append(strBoundary);
                sbHeader.Append("\r\n");
                sbHeader.Append("Content-Disposition: form-data; name=\"");
                sbHeader.Append("KeyPath\";");
                sbHeader.Append("\r\n");
                sbHeader.Append("\r\n");
                sbHeader.Append(address);
                sbHeader.Append("\r\n");
                sbHeader.Append("--");
                sbHeader.Append(strBoundary);
                sbHeader.Append("\r\n");
                sbHeader.Append("Content-Disposition: form-data; name=\"");
                sbHeader.Append("upload_file");
                sbHeader.Append("\"; filename=\"");
                sbHeader.Append(fileName);
                sbHeader.Append("\";");
                sbHeader.Append("\r\n");
                sbHeader.Append("Content-Type: ");
                sbHeader.Append("application/octet-stream");
                sbHeader.Append("\r\n");
                sbHeader.Append("\r\n");
                postData = sbHeader.ToString();
                //首先组织http请求信息
                var postHeaderBytes = System.Text.Encoding.UTF8.GetBytes(postData);//请求头部信息
                // The URL is built the same way as in the other overload, so both post to the same
                // endpoint for a given BasicServer.
                url = string.Format("{0}{1}{2}", BasicServer.StartsWith(RibbonMain.protocol) ? BasicServer : RibbonMain.protocol + BasicServer, BasicServer.EndsWith("/") ? "" : "/", "evredor_yy/ypt/uploadres/uploadFile");//提交到一般处理程序请求		
                //获取文件长度 + 提交信息长度 + 分隔符长度
                var length = fs.Length + postHeaderBytes.Length + boundarybytes.Length;
                //设置HttpWebRequest
                httpwebrequest = (HttpWebRequest)WebRequest.Create(new Uri(url));
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = RibbonMain.CheckValidationResult;
                    httpwebrequest.ProtocolVersion = HttpVersion.Version10;
                }
                httpwebrequest.ContentLength = length;
                httpwebrequest.Method = "POST";
                httpwebrequest.AllowWriteStreamBuffering = false;
                httpwebrequest.Timeout = 300000;
                httpwebrequest.ContentType = "multipart/form-data; boundary=" + strBoundary;
                httpwebrequest.Proxy = null;
                httpwebrequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                //读取文件
                var buffer = new byte[4096];
                var bytesRead = reader.Read(buffer, 0, 4096);
                long totalBytesRead = 0;
                //开始打包
                Stream stream = httpwebrequest.GetRequestStream();
                //传头部POST信息
                stream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                InfoLog.write("开始发送zip文件", true);
                //传文件
                if (form != null)
                {
                    var changeProgressBarTime = DateTime.Now;
                    while (bytesRead > 0)
                    {
                        stream.Write(buffer, 0, bytesRead);
                        totalBytesRead += bytesRead;

                        //进度条		
                        if ((DateTime.Now - changeProgressBarTime).TotalSeconds > 2)
                        {
                            // The percentage is computed the same way and throttled to about one
                            // report every two seconds, for example 1,024,000 of 4,096,000 bytes
                            // gives 25.
                            form.changeProgressBar.Invoke(100, (int)((double)totalBytesRead / fs.Length * 100));
                            changeProgressBarTime = DateTime.Now;
                        }
                        bytesRead = reader.Read(buffer, 0, 4096);
                    }
                    form.changeProgressBar.Invoke(100, (int)((double)totalBytesRead / fs.Length * 100));
                }
                else
                {
                    while (bytesRead > 0)
                    {
                        stream.Write(buffer, 0, bytesRead);
                        bytesRead = reader.Read(buffer, 0, 4096);
                    }
                }
                //写入尾部分隔符
                stream.Write(boundarybytes, 0, boundarybytes.Length);
                stream.Close();
                //处理响应
                webresponse = httpwebrequest.GetResponse();
                var s = webresponse.GetResponseStream();
                var sr = new StreamReader(s);
                //读取服务器端返回的消息
                var sReturnString = sr.ReadLine().ToLower();
                s.Close();
                sr.Close();
                // The response is judged in the same order: a success marker gives 1, and an
                // "error" or "false" marker is logged as a failure and gives 0.
                if (sReturnString.IndexOf("\"success\":true", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("发送zip文件成功", true);

                    result = 1;
                }
                else if (sReturnString.IndexOf("error", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("发送zip文件失败", true);
                    result = 0;
                }
                else if (sReturnString.IndexOf("false", StringComparison.Ordinal) != -1)
                {
                    InfoLog.write("发送zip文件失败", true);
                    result = 0;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("上传失败: " + ex.Message, true);
                result = 0;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            // The result is -1 only from the early checks. After that it is 1 for a recognised
            // success and 0 for everything else.
            return result;
        }
    }
}
