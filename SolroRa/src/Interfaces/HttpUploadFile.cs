/*
 * Sends one local file to a server as a multipart/form-data POST and turns the server's reply into
 * an integer status. Both Upload_Request2 overloads run the same steps. They check the inputs,
 * build a text header that holds a KeyPath field and an upload_file part, and stream the file in
 * 4096-byte chunks between that header and a closing boundary. Then they read the first line of
 * the response. BasicServer has to be set before either method is called, and a non-null form
 * receives progress percentages while the file is being written.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Windows.Forms;
using SolroRa.Interface;


namespace SolroRa.Interfaces
{
    public class HttpUploadFile
    {
        /// <summary>
        /// Server base address, with or without the scheme prefix in RibbonMain.protocol and with
        /// or without a trailing slash. Both are added when missing. If it is null or empty, the
        /// upload methods return -1 before doing anything else.
        /// </summary>
        public string BasicServer { get; set; }

        /// <summary>
        /// Returns -1 when BasicServer, address or fileNamePath is empty or the file does not
        /// exist. It returns 1 when the reply's first line contains "success":true. It returns 0 in
        /// every other case, including exceptions and replies that match none of the checks. The
        /// address value is sent as the KeyPath form field.
        /// </summary>
        public int Upload_Request2(string fileNamePath, string address, Views.CloudUpLoad form = null)
        {
            if (String.IsNullOrEmpty(BasicServer) ||
                String.IsNullOrEmpty(address) ||
                String.IsNullOrEmpty(fileNamePath))
            {
                return -1;
            }
            if (!File.Exists(fileNamePath))
            {
                return -1;
            }
            int resultValue = 0;
            // The logged file name is the text after the last backslash. A path with no backslash
            // gives LastIndexOf of -1, so the whole path is used.
            Utillity.InfoLog.write(address + "\r\n" + fileNamePath + "\r\n" + fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1), true);
            // The boundary is built from the current tick count written in hex, so each call gets
            // a marker that is unlikely to appear inside the file bytes.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");

            string httpRequestStr = string.Empty;
            string responseStr = string.Empty;
            StringBuilder sb = new StringBuilder();
            // The closing boundary has to be known before the request starts, because its length
            // is part of ContentLength.
            byte[] endbyte = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            
            HttpWebRequest webRequest = null;
            WebResponse myResp = null;
            FileStream fs = null;
            BinaryReader r = null;
            string file_Name = String.Empty;

            try
            {
                // The stream stays open until the finally block, and its Length is used both for
                // ContentLength and for the progress percentage.
                fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                r = new BinaryReader(fs);


                //添加关于搜索的key
                file_Name = fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1);
                // The header text ends with a blank line after the part's Content-Type. Everything
                // written after that blank line is the raw file content, up to the closing
                // boundary.
                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append("KeyPath\";");
                sb.Append("\r\n");
                sb.Append("\r\n");
                sb.Append(address);
                sb.Append("\r\n");
                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");


                //添加关于zip文件的key
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append("upload_file");
                sb.Append("\"; filename=\"");
                sb.Append(file_Name);
                sb.Append("\";");
                sb.Append("\r\n");
                sb.Append("Content-Type: ");
                sb.Append("application/octet-stream");
                sb.Append("\r\n");
                sb.Append("\r\n");

                httpRequestStr = sb.ToString();
                // The length is measured after UTF-8 encoding, so a non-ASCII file name or address
                // counts by bytes and not by characters.
                byte[] bytestr = System.Text.Encoding.UTF8.GetBytes(httpRequestStr);
                // For example, a BasicServer of "host:8080" becomes protocol + "host:8080" + "/"
                // followed by the fixed upload path. A value that already ends in "/" gets no
                // second slash.
                string postUrl = string.Format("{0}{1}{2}",
                                               BasicServer.StartsWith(RibbonMain.protocol) ? BasicServer : RibbonMain.protocol + BasicServer,
                                               BasicServer.EndsWith("/") ? "" : "/",
                                               "evredor_yy/ypt/uploadres/uploadFile");

                // The body length is file + header + trailer, for example 10,000 + 250 + 34 =
                // 10,284 bytes. It must match the bytes actually written exactly.
                long length = fs.Length + bytestr.Length + endbyte.Length;
                webRequest = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
                // Only when the protocol starts with https, ignoring case. The callback is set on
                // ServicePointManager, so it applies to every later request in the process, not
                // just this one.
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    webRequest.ProtocolVersion = HttpVersion.Version10;
                }
                webRequest.ContentLength = length;
                webRequest.Method = "POST";
                // Without write buffering, the request stream sends bytes as they are written.
                // This is why ContentLength must be set before GetRequestStream.
                webRequest.AllowWriteStreamBuffering = false;
                webRequest.Timeout = 1000 * 60 * 5;  //5分钟
                webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                webRequest.Proxy = null;
                // The session cookie comes from GetWebMessage.Cookiemsg, so that value must
                // already hold the login cookie when an upload starts.
                webRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                byte[] bytes = new byte[4096];
                // The first chunk is read before the request stream is opened. Each loop iteration
                // then writes a chunk and reads the next one, ending when Read returns 0.
                int numReaded = r.Read(bytes, 0, 4096);
                long amoutRead = 0;
                // Opening the request stream starts the connection, and the multipart header must
                // be written before any file bytes.
                Stream io = webRequest.GetRequestStream();
                io.Write(bytestr, 0, bytestr.Length);

                Utillity.InfoLog.write("开始发送zip文件", true);
                if (form != null)
                {
                    DateTime dateTime = DateTime.Now;
                    while (numReaded > 0)
                    {
                        io.Write(bytes, 0, numReaded);
                        amoutRead += numReaded;
                        // Progress is reported at most once every two seconds. For example,
                        // 3,000,000 bytes sent of 12,000,000 gives (int)(0.25 * 100) = 25.
                        if ((DateTime.Now - dateTime).TotalSeconds > 2)
                        {
                            form.changeProgressBar.Invoke(100, (int)(((double)amoutRead / fs.Length) * 100));
                            dateTime = DateTime.Now;
                        }
                        numReaded = r.Read(bytes, 0, 4096);
                    }
                    // A final update after the loop reports the completed amount, which is 100
                    // once the whole file has been read.
                    form.changeProgressBar.Invoke(100, (int)(((double)amoutRead / fs.Length) * 100));
                }
                else
                {
                    while (numReaded > 0)
                    {
                        io.Write(bytes, 0, numReaded);
                        numReaded = r.Read(bytes, 0, 4096);
                    }
                }


                // The trailer closes the multipart body. Closing the stream afterwards completes
                // the request body before the response is requested.
                io.Write(endbyte, 0, endbyte.Length);
                io.Close();
                myResp = webRequest.GetResponse();
                Stream s = myResp.GetResponseStream();
                StreamReader readstream = new StreamReader(s);

                // Only the first line of the reply is examined, and it is lowercased first. An
                // empty reply makes ReadLine return null, so ToLower throws and the catch block
                // returns 0.
                string readoutput = readstream.ReadLine().ToLower();

                s.Close();
                readstream.Close();
                // The checks run in order, so a line that contains "success":true returns 1 even
                // if it also contains "error" or "false".
                if (readoutput.IndexOf("\"success\":true", StringComparison.Ordinal) != -1)
                {
                    Utillity.InfoLog.write("发送zip文件成功", true);
                    resultValue = 1;
                }
                else if (readoutput.IndexOf("error", StringComparison.Ordinal) != -1)
                {
                    Utillity.InfoLog.write("发送zip文件失败", true);
                    resultValue = 0;
                }
                else if (readoutput.IndexOf("false", StringComparison.Ordinal) != -1)
                {
                    Utillity.InfoLog.write("发送zip文件失败", true);
                    resultValue = 0;
                }




            }
            catch (Exception e)
            {
                // Any failure, whether from file access, the network, a timeout after five minutes
                // or the response read, is logged with its message and gives 0.
                Utillity.InfoLog.write("上传失败: " + e.Message, true);
                resultValue = 0;
                
            }
            finally
            {
                // The reader is closed before the file stream it wraps, whether the method returns
                // 1, returns 0 or caught an exception.
                if (r != null)
                    r.Close();
                if (fs != null)
                    fs.Close();
            }

            return resultValue;



        }

        /// <summary>
        /// Same request, body and status codes as the other overload, except that progress goes to
        /// an UnionedCloudUploadForm passed as the first argument. A null form sends the file with
        /// no progress reports.
        /// </summary>
        public int Upload_Request2(Views.UnionedCloudUploadForm form, string fileNamePath, string address)
        {
            if (String.IsNullOrEmpty(BasicServer) ||
                String.IsNullOrEmpty(address) ||
                String.IsNullOrEmpty(fileNamePath))
            {
                return -1;
            }
            if (!File.Exists(fileNamePath))
            {
                return -1;
            }
            int resultValue = 0;
            Utillity.InfoLog.write(address + "\r\n" + fileNamePath + "\r\n" + fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1), true);
            // A new boundary is created for each call. The header text and the trailer must use
            // the same value, or the server cannot find where the file part ends.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");

            string httpRequestStr = string.Empty;
            string responseStr = string.Empty;
            StringBuilder sb = new StringBuilder();
            byte[] endbyte = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

            HttpWebRequest webRequest = null;
            WebResponse myResp = null;
            FileStream fs = null;
            BinaryReader r = null;

            string file_Name = string.Empty;

            try
            {
                fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                r = new BinaryReader(fs);
                file_Name = fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1);
                //添加关于搜索的key
                
                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append("KeyPath\";");
                sb.Append("\r\n");
                sb.Append("\r\n");
                sb.Append(address);
                sb.Append("\r\n");
                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");

                //添加关于zip文件的key
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append("upload_file");
                sb.Append("\"; filename=\"");
                sb.Append(file_Name);
                sb.Append("\";");
                sb.Append("\r\n");
                sb.Append("Content-Type: ");
                sb.Append("application/octet-stream");
                sb.Append("\r\n");
                sb.Append("\r\n");

                httpRequestStr = sb.ToString();
                byte[] bytestr = System.Text.Encoding.UTF8.GetBytes(httpRequestStr);
                string postUrl = string.Format("{0}{1}{2}",
                                               BasicServer.StartsWith(RibbonMain.protocol) ? BasicServer : RibbonMain.protocol + BasicServer,
                                               BasicServer.EndsWith("/") ? "" : "/",
                                               "evredor_yy/ypt/uploadres/uploadFile");

                // As in the other overload, the file length plus the encoded header and trailer
                // lengths must equal the bytes written, because buffering is disabled.
                long length = fs.Length + bytestr.Length + endbyte.Length;
                webRequest = (HttpWebRequest)WebRequest.Create(new Uri(postUrl));
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    webRequest.ProtocolVersion = HttpVersion.Version10;
                }

                webRequest.ContentLength = length;
                webRequest.Method = "POST";
                webRequest.AllowWriteStreamBuffering = false;
                webRequest.Timeout = 1000 * 60 * 5;  //5分钟
                webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                webRequest.Proxy = null;
                webRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                byte[] bytes = new byte[4096];
                int numReaded = r.Read(bytes, 0, 4096);
                long amoutRead = 0;
                Stream io = webRequest.GetRequestStream();
                io.Write(bytestr, 0, bytestr.Length);

                Utillity.InfoLog.write("开始发送zip文件", true);
                if (form != null)
                {
                    DateTime dateTime = DateTime.Now;
                    while (numReaded > 0)
                    {
                        io.Write(bytes, 0, numReaded);
                        amoutRead += numReaded;
                        if ((DateTime.Now - dateTime).TotalSeconds > 2)
                        {
                            // The same two-second throttle as above. changeProgressBar receives
                            // 100 as the maximum and the integer percentage as the current value.
                            form.changeProgressBar.Invoke(100, (int)(((double)amoutRead / fs.Length) * 100));
                            dateTime = DateTime.Now;
                        }
                        numReaded = r.Read(bytes, 0, 4096);
                    }
                    form.changeProgressBar.Invoke(100, (int)(((double)amoutRead / fs.Length) * 100));
                }
                else
                {
                    while (numReaded > 0)
                    {
                        io.Write(bytes, 0, numReaded);
                        numReaded = r.Read(bytes, 0, 4096);
                    }
                }


                io.Write(endbyte, 0, endbyte.Length);
                io.Close();
                myResp = webRequest.GetResponse();
                Stream s = myResp.GetResponseStream();
                StreamReader readstream = new StreamReader(s);

                // As above, a null or unexpected first line is handled either by the catch block
                // or by resultValue staying 0.
                string readoutput = readstream.ReadLine().ToLower();

                s.Close();
                readstream.Close();
                if (readoutput.IndexOf("\"success\":true", StringComparison.Ordinal) != -1)
                {
                    Utillity.InfoLog.write("发送zip文件成功", true);
                    resultValue = 1;
                }
                else if (readoutput.IndexOf("error", StringComparison.Ordinal) != -1)
                {
                    Utillity.InfoLog.write("发送zip文件失败", true);
                    resultValue = 0;
                }
                else if (readoutput.IndexOf("false", StringComparison.Ordinal) != -1)
                {
                    Utillity.InfoLog.write("发送zip文件失败", true);
                    resultValue = 0;
                }




            }
            catch (Exception e)
            {
                Utillity.InfoLog.write("上传失败: " + e.Message, true);
                resultValue = 0;

            }
            finally
            {
                if (r != null)
                    r.Close();
                if (fs != null)
                    fs.Close();
            }

            // The status is 1 only when the success text was found. Every other path after the
            // input checks leaves it at 0.
            return resultValue;



        }
    }
}
