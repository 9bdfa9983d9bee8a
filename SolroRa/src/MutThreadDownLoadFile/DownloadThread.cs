using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Net;
using SolroRa.Utillity;
using SolroRa.Interface;

namespace SolroRa.MutThreadDownLoadFile
{
    public class DownloadThread
    {
        public Thread td;

        private bool catchFlag;
        public bool CatchFlag
        {
            get { return catchFlag; }
            set { catchFlag = value; }
        }
        private String saveFilePath;
        private String downUrl;
        public long block;
        public long downLength;
        public int threadId = -1;
        private bool finish = false;
        private FileDownloader downloader;
        public DownloadThread(FileDownloader downloader, String downUrl, String saveFile,
                  long block, long downLength, int threadId)
        {
            this.downUrl = downUrl;
            this.saveFilePath = saveFile;
            this.block = block;
            this.downloader = downloader;
            this.threadId = threadId;
            this.downLength = downLength;
        }
        /* <summary>
         * 利用线程下载
         * </summary>
         */
        public void ThreadRun()
        {
            td = new Thread(new ThreadStart(delegate()
            {
                if (downLength < block)
                {
                    //线程开始下载的位置 
                    HttpWebRequest httpRequest = null;
                    HttpWebResponse httpResponse = null;
                    try
                    {
                        string strLine = "";
                        string[] downData = null;
                        long startPos = 0;
                        long endPos = 0;
                        Stream stream = null;
                        if (File.Exists(cfgFile))
                        {
                            stream = new FileStream(cfgFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

                            using (StreamReader sr = new StreamReader(stream))
                            {
                                strLine = sr.ReadToEnd();
                                downData = strLine.Split(';');
                                foreach (string vse in downData)
                                {
                                    if (vse.Contains(threadId + ":"))
                                    {
                                        downLength = long.Parse(vse.Split(':')[1]);
                                        startPos = block * (threadId - 1) + downLength;
                                        endPos = block * threadId - 1;
                                        if (endPos > downloader.getFileSize() - 1)
                                        {
                                            endPos = downloader.getFileSize() - 1;
                                        }
                                        if (startPos <= endPos)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            finish = true;
                                            return;
                                        }

                                    }
                                }
                            }

                        }
                        else
                        {
                            startPos = block * (threadId - 1) + downLength;
                            endPos = block * threadId - 1;
                            if (endPos > downloader.getFileSize() - 1)
                            {
                                endPos = downloader.getFileSize() - 1;
                            }

                        }

                        httpRequest = (HttpWebRequest)HttpWebRequest.Create(downUrl);




                        if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                        {
                            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                            httpRequest.ProtocolVersion = HttpVersion.Version10;//设置请求的版本为http10兼容方式

                        }

                        //设置代理
                        if (ThisAddIn._is_proxy.ToLower().Equals("true"))
                        {
                            bool flag = true;
                            //代理服务器ip必须为ipv4格式
                            if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_ip, @"^((0|(?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))\.){3}((?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))$"))
                            {
                                flag = false;
                            }
                            else if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_port, @"^[1-9]\d*$"))
                            {
                                flag = false;
                            }else if (Convert.ToInt32(ThisAddIn._proxy_port) > 65535)
                            {
                                flag = false;
                            }
    

                            if(flag)
                            {
                                httpRequest.Proxy = new WebProxy(ThisAddIn._proxy_ip, Convert.ToInt32(ThisAddIn._proxy_port));
                            }
                            else
                            {
                                httpRequest.Proxy = null;
                            }

                        }
                        else
                        {
                            httpRequest.Proxy = null;
                        }



                        if (GetWebMessage.Cookiemsg != null)
                        {
                            httpRequest.Headers.Add("Cookie",GetWebMessage.Cookiemsg);
                        }
                        httpRequest.Method = "GET";
                        httpRequest.UserAgent = DSUtillity.DefaultUserAgent;
                        httpRequest.AddRange(startPos, endPos);

                        InfoLog.write("线程 " + threadId + " . 开始下载位置" + startPos + " -- 结束位置" + endPos, true);
                        httpResponse = httpRequest.GetResponse() as HttpWebResponse;

                        GC.Collect();
                        using (Stream inputStream = httpResponse.GetResponseStream())
                        {
                            byte[] buffer = new byte[1024];
                            long length = -1;
                            
                            using (Stream output = new FileStream(saveFilePath, FileMode.Open,
                                                    FileAccess.ReadWrite, FileShare.ReadWrite))
                            {

                                output.Seek(startPos, SeekOrigin.Begin);
                                while ((length = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    output.Write(buffer, 0, (int)length);
                                    downloader.append(length);
                                    downLength += length;
                                   
                                }
                                output.Close();
                                inputStream.Close();
                                finish = true;
                            

                            }
                        }
                    }
                    catch (Exception ee)
                    {

                        catchFlag = true;

                        downLength = -1;
                        InfoLog.write("Thread "+threadId+":"+ee.Message,true);
                    }
                    finally
                    {
                        if (httpRequest != null) httpRequest.Abort();
                        if (httpResponse != null) httpResponse.Close();

                    }

                }
            }));
            td.IsBackground = true;
            td.Start();
        }

        /* <summary>
        * 判断线程是否已经完成下载
        * </summary>
        */
        public bool isFinish()
        {
            return this.finish;
        }
        public long getDownLength()
        {
            return this.downLength;
        }
        public string cfgFile { get; set; }
    }
}
