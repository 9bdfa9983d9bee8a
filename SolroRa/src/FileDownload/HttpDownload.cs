/*
 * Downloads a file over HTTP into a local path through three overloads of the base class's
 * DownloadFile. The first writes a raw HTTP/1.0 GET over a TCP socket to a literal IPv4 host and
 * saves the body of a 200 reply. The other two use HttpWebRequest, add the cookie held in
 * GetWebMessage.Cookiemsg and read the shared RibbonMain.protocol setting. The md5 overload asks
 * DownloadCheck how the local file and its storagePath + ".txt" marker stand, then creates,
 * appends to or skips the file. The marker is deleted only once the whole body is written, and the
 * two-argument overload deletes its partial file on any exception.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Text;
using System.Collections.Generic;
using SolroRa.Utils;
using SolroRa.Interface;
using SolroRa.Utillity;


namespace SolroRa.FileDownload
{
    class HttpDownload : FileDownloadBehavior
    {
        /// <summary>
        /// 下载文档
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="baseUrl"></param>
        /// <param name="fileUrl"></param>
        /// <param name="storagePath"></param>
        /// <param name="md5"></param>
        /// <returns></returns>
        public override Int32 DownloadFile(String host, String port, String baseUrl, String fileUrl, String storagePath, String md5)
        {
            // Returns -1 before any socket is created if any of these five arguments is null or
            // empty; md5 is not among the checked values.
            if (String.IsNullOrEmpty(host)
                || String.IsNullOrEmpty(port)
                || String.IsNullOrEmpty(baseUrl)
                || String.IsNullOrEmpty(fileUrl)
                || String.IsNullOrEmpty(storagePath))
            {
                return -1;
            }
            System.Net.IPAddress IP;
            System.Net.IPEndPoint EndPoint;
            System.Net.Sockets.Socket clientSocket = null;
            String uriTarget, uriHost;
            FileStream fs = null;
            // Stays 0 unless a socket error occurs or the reply is not a 200, so a 0 result means
            // the body was written to storagePath.
            Int32 nRet = 0;
            try
            {
                clientSocket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                // IPAddress.Parse accepts only a literal address, not a host name, and its
                // FormatException escapes this method just as a bad port does.
                IP = IPAddress.Parse(host);
                // Convert.ToInt32 covers the full port range; a non-numeric port throws
                // FormatException, which is not a SocketException, so it escapes this method.
                EndPoint = new System.Net.IPEndPoint(IP, Convert.ToInt32(port));
                clientSocket.Connect(EndPoint);
                //构建http报文
                uriTarget = String.Format("/{0}/{1}", baseUrl, fileUrl);
                // Header lines end in CRLF and the blank line closes the request. An HTTP/1.0
                // request without compression gets a plain body, and the server closes the
                // connection after it.
                uriHost = String.Format("GET {0} HTTP/1.0\r\nHost: {1}:{2}\r\nUser-Agent: Mozilla/5.0 (Windows NT 6.1; WOW64; rv:23.0) Gecko/20100101 Firefox/23.0\r\nAccept: text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8\r\nAccept-Language: en-US,en;q=0.5\r\nConnection: close\r\nCache-Control: max-age=0\r\n\r\n",
                                        uriTarget, host, port);
                byte[] send = Encoding.UTF8.GetBytes(uriHost);
                Int32 length = send.Length;
                int sent = 0;
                // The whole request goes out in one Send call starting at offset 0, since sent is
                // never advanced.
                clientSocket.Send(send, sent, length - sent, SocketFlags.None);
                // The reply is read to its end; the body after the headers of a 200 reply is
                // saved to storagePath, any other reply returns -1.
                MemoryStream reply = new MemoryStream();
                byte[] buffer = new byte[32768];
                // The loop ends only when Receive returns 0, which happens once the server closes
                // the connection, so the full reply, headers included, is held in memory before
                // anything is written.
                for (int read; (read = clientSocket.Receive(buffer)) > 0; ) reply.Write(buffer, 0, read);
                byte[] data = reply.ToArray();
                // ASCII decoding yields exactly one char per byte, so an index found in head is
                // the same offset in data.
                String head = Encoding.ASCII.GetString(data);
                // If the blank line ends at index 76, the body starts at byte 80; if it is
                // missing, IndexOf gives -1 and bodyStart becomes 3.
                Int32 bodyStart = head.IndexOf("\r\n\r\n") + 4;
                // The bodyStart > 3 test runs first, so an empty or header-less reply never
                // reaches Split. The second space-separated token of the status line, such as
                // "200" in "HTTP/1.0 200 OK", must match exactly.
                if (bodyStart > 3 && head.Split(' ')[1] == "200")
                {
                    // FileMode.Create truncates any existing file. The stream is opened only for a
                    // 200 reply, so the null check in finally skips it otherwise.
                    fs = new FileStream(storagePath, FileMode.Create, FileAccess.Write);
                    fs.Write(data, bodyStart, data.Length - bodyStart);
                }
                else
                {
                    nRet = -1;
                }
            }
            catch (SocketException)
            {
                nRet = -1;
            }
            finally
            {
                if (clientSocket != null)
                {
                    // Close runs only while the socket reports a connection, while Dispose runs in
                    // every case.
                    if (clientSocket.Connected)
                    {
                        clientSocket.Close();
                    }
                    clientSocket.Dispose();
                }
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                }
            }
            return nRet;
        }
        /// <summary>
        /// 覆盖基类的dowLoadFile
        /// 参数：文件地址[in]、文件路径[in]、MD5[in]、
        /// 功能：根据传入的参数逐块写入数据，判断文件是否存在，如果存在则判断是否进行过写入操作，
        ///       如果未写过则直接写入并保存校验标识，否则使用追加的方式进行写入。
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="storagePath"></param>
        /// <param name="md5"></param>
        /// <returns></returns>
        public override Int32 DownloadFile( String fileUrl, String storagePath, String md5)
        {
            if (String.IsNullOrEmpty(fileUrl)
                || String.IsNullOrEmpty(storagePath)
                || String.IsNullOrEmpty(md5))
            {
                // -2 marks bad arguments, keeping them apart from the -1 returned for download
                // failures.
                return -2;
            }
            Int32 returnValue = 0;
            FileStream fs = null;
            HttpWebResponse response = null;
            Stream responseStream = null;
            //该处设置为32K，以便应对大文件的下载
            byte[] bytes = new byte[32768];
            long curFileSize = 0;
            int nReadSize = 0;
            //如果旧传输继续传输的话，需要Post写入的文件长度
            long postFileSize = 0;
            // 写文件标识
            String sigleFileMD5Path = String.Concat(storagePath, ".txt");
            try
            {
                // 获取文件下载状态
                Int32 nRet = DownloadCheck.CheckFileExists(storagePath, sigleFileMD5Path, md5);
                // -1, 0 and 1 all start an empty file and record md5 in the marker. 2 reopens the
                // existing file at its end to append, 3 truncates it and rewrites the marker, and
                // 4 returns 0 without downloading. Any other value leaves fs null, so the call
                // returns -1 below.
                switch (nRet)
                {
                    case -1:
                    case 0:
                    case 1:
                        //本地文件不存在
                        if (FileHelper.CreateFilePath(storagePath))
                        {
                            fs = new FileStream(storagePath, FileMode.Create);//文件写入方式创建
                            //记录处于继续传输状态
                            DownloadCheck.WriteToFile(sigleFileMD5Path, md5);
                        }
                        break;
                    case 2:
                        //如果本地文件存在 并且文件发生修改，则需要获得文件的标识 计算下次连接文件的标识
                        fs = new FileStream(storagePath, FileMode.Open, FileAccess.Write);
                        fs.Seek(0, SeekOrigin.End);//Seek方法可以在一个Stream对象中定位
                        //获得文件的写入长度 即为下列语句
                        postFileSize = fs.Position;
                        break;
                    case 3:
                        //文件修改
                        fs = new FileStream(storagePath, FileMode.Create, FileAccess.Write);
                        DownloadCheck.WriteToFile(sigleFileMD5Path, md5);
                        break;
                    case 4:
                        return returnValue;
                }
                if (null == fs)
                {
                    return -1;
                }
                //定义Http
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(fileUrl);
                //HTTPS支持
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // The check reads the shared RibbonMain.protocol string, not the scheme of
                    // fileUrl; only a value starting with "https" changes ProtocolVersion.
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }
                if (GetWebMessage.Cookiemsg != null)
                {
                    httpWebRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                }
                httpWebRequest.Proxy = null;    //设置代理为空，要不然可能还会去代理下载东西，还有验证什么的，很讨厌，很耗时

                if (postFileSize != 0)
                {
                    // A single offset asks for the rest of the file, for example bytes 40960
                    // onward; the returned bytes land after the existing ones because fs is
                    // already at the end. An offset of 0 sends no range, so the whole file is
                    // requested.
                    httpWebRequest.AddRange(postFileSize);
                }
                       
                        
                response = (HttpWebResponse)httpWebRequest.GetResponse();   //获取响应消息，实际上在这行代码上也会去发送请求消息
                if (GetWebMessage.Cookiemsg != null)
                {
                    httpWebRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                }
                responseStream = response.GetResponseStream();      //取得响应流
                //获取消息实体的长度
                long lTotalFileSize = response.ContentLength;
                // 循环从流中读取数据
                while (responseStream != null
                        && (nReadSize = responseStream.Read(bytes, 0, bytes.Length)) > 0)
                {
                    fs.Write(bytes, 0, nReadSize);
                    curFileSize += nReadSize;
                }
                //文件下载完成删除文件信息文件
                if (System.IO.File.Exists(sigleFileMD5Path))
                {
                    // The marker is removed only when the read loop ends without an exception.
                    // After a failure it stays in place for the next call's CheckFileExists.
                    System.IO.File.Delete(sigleFileMD5Path);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, from opening the file or from the network, is logged and gives
                // -1. The bytes already written stay on disk because fs is only closed in finally.
                InfoLog.write(String.Format("下载文件: {0}时发生异常，信息: {1}", fileUrl, ex.Message), true);
                returnValue = -1;
            }
            finally
            {
                // Early returns also pass through this block. Those come from case 4 and from a
                // null fs, so fs is never open on those paths.
                if (fs != null)
                {
                    // 如果不为空则文件写入完成
                    fs.Flush();
                    fs.Close();
                }

                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return returnValue;
        }
        #region 通过http下载云端文件

        // HTTP下载
        public override Boolean DownloadFile(String romatePath, String localPath)
        {
            // Stays true unless an exception is caught, whatever status or length the response
            // reports.
            Boolean returnValue = true;
            FileStream fs = null;
            HttpWebResponse response = null;
            Stream responseStream = null;
            byte[] bytes = new byte[32768];
            long curFileSize = 0;
            Int32 nReadSize = 0;
            Boolean isException = false;
            try
            {
                //定义Http
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(romatePath);
                //HTTPS支持
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }
                if (GetWebMessage.Cookiemsg != null)
                {
                    httpWebRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                }
                httpWebRequest.Proxy = null;    //设置代理为空，要不然可能还会去代理下载东西，还有验证什么的，很讨厌，很耗时

                //定义写入文件句柄
                fs = new FileStream(localPath, FileMode.Create, FileAccess.Write);
                //取得响应消息消息
                response = (HttpWebResponse)httpWebRequest.GetResponse();   //获取响应消息，实际上在这行代码上也会去发送请求消息
                responseStream = response.GetResponseStream();      //取得响应流
                //获取消息实体的长度
                long lTotalFileSize = response.ContentLength;
                // 循环从流中读取数据
                while (responseStream != null
                        && (nReadSize = responseStream.Read(bytes, 0, bytes.Length)) > 0)
                {
                    //写入到文件
                    fs.Write(bytes, 0, nReadSize);
                    // 合计已经下载的数据
                    curFileSize += nReadSize;
                }
            }
            catch (System.Exception ex)
            {
                isException = true;
                returnValue = false;
                InfoLog.write(String.Format("下载文件: {0}时发生异常，信息: {1}", romatePath, ex.Message), true);
            }
            finally
            {
                if (fs != null)
                {
                    // 如果不为空则文件写入完成
                    fs.Flush();
                    fs.Close();
                }

                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                // 如果出现异常情况则删除生成的文件fs变量已经被回收
                if (isException)
                {
                    // Errors while deleting are swallowed so the finally block cannot throw, and
                    // the false result is still returned.
                    try
                    {
                        File.Delete(localPath);
                    }catch(Exception)
                    { }
                }
            }
            return returnValue;
        }
        #endregion
    }
}
