using System;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using SolroRa.Views;
using SolroRa.Utillity;
using SolroRa.Utils;
using System.Net;
using SolroRa.Interface;

namespace SolroRa.Interfaces
{
    public class PelleRiaSDK
    {
        private bool _succGetInfo = false;
        public string BatchSignatureURL;

        public string SignatureURL
        {
            get { return _SignatureURL; }
            set { _SignatureURL = value; }
        }

        /// <summary>
        /// oss提供用于获取oss相关信息的url
        /// </summary>
        public string OssInfoURL
        {
            get { return _OssInfoURL; }
            set { _OssInfoURL = value; }
        }
        /// <summary>
        /// 开通OSS的用户ID
        /// </summary>
        public string OSSAccessKeyId
        {
            get { return _OSSAccessKeyId; }
            set { _OSSAccessKeyId = value; }
        }
        /// <summary>
        /// 指定Host地址,如http://oss. /BucketName/。
        /// 为空时，Host为http://BucketName.OssServer /。
        /// </summary>
        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }
        /// <summary>
        ///bucket，设定出bucket范围，若不存在则以制定名称创建一个。
        /// </summary>
        public string BucketName
        {
            get { return _bucketName; }
            set { _bucketName = value; }
        }
        /// <summary>
        /// 是否获取到oss相关信息
        /// </summary>
        public bool SuccGetInfo
        {
            get { return _succGetInfo; }
            set { _succGetInfo = value; }
        }
        /// <summary>
        /// cookie信息
        /// </summary>
        public string CookieInfo { get; set; }

        System.Timers.Timer timer1 = new System.Timers.Timer(1000);

        private string contentType = "application/octet-stream";

        private string _SignatureURL = "";
        private string _OssInfoURL = "";
        private string _OSSAccessKeyId = "";
        private string _host = "";
        private string _bucketName = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="host">指定Host地址,如http://oss. /BucketName/。
        /// 为空时，Host为http://BucketName.OssServer /。</param>
        /// <param name="ossActionBaseURI">配置信息操作的基地址</param>
        /// <param name="is_secound">标识是否第二个版本 默认为true</param>
        public PelleRiaSDK(string host = "", string ossActionBaseURI = "", bool is_secound = true)
        {
            if (is_secound)
            {
                var config = Globals.ThisAddIn.config;
                if (config.OssPath != "")
                {
                    Host = config.OssPath;
                }
                var globalIpString = config.GlobalIp;
                if (globalIpString != "")
                {
                    if (globalIpString.StartsWith(RibbonMain.protocol))
                    {
                        globalIpString = globalIpString.Substring(RibbonMain.protocol.Length);
                    }
                    if (globalIpString.EndsWith("/")) 
                    {
                        globalIpString = globalIpString.Substring(0, globalIpString.Length - 1);
                    }
                    SignatureURL = RibbonMain.protocol + globalIpString + "/evredor_yy/ypt/uploadres/getSignature";
                    BatchSignatureURL = RibbonMain.protocol + globalIpString + "/evredor_yy/ypt/uploadres/batchGetSignature";
                    OssInfoURL = RibbonMain.protocol + globalIpString + "/evredor_yy/ypt/uploadres/getOssInfo";
                }
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="host">指定Host地址,如http://oss. /BucketName/。
        /// 为空时，Host为http://BucketName.OssServer /。</param>
        /// <param name="ossActionBaseURI">配置信息操作的基地址</param>
        public PelleRiaSDK(string host = "", string ossActionBaseURI = "")
        {
            if (ThisAddIn.ossPath != "")
            {
                Host = ThisAddIn.ossPath;
            }
            if (ThisAddIn.GlobalIP != "")
            {
                if (!Globals.ThisAddIn.UseSignatureTimeSpan)
                {
                    SignatureURL = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/uploadres/getSignature";
                }
                else
                {
                    SignatureURL = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/uploadres/batchGetSignature";
                }
                BatchSignatureURL = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/uploadres/batchGetSignature"; ;
                OssInfoURL = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/uploadres/getOssInfo";
            }
        }
        /// <summary>
        ///  上传文件
        /// </summary>
        /// <param name="localFile">待上传本地文件路径</param>
        /// <param name="targetObject">上传到服务器上的文件名</param>
        /// <param name="form">CloudUpLoad窗体实例</param>
        /// <param name="errMsg"></param>
        /// <param name="preSignature">预先签名，批量获取时使用</param>
        /// <param name="sigTime">签名时间，批量获取签名时使用</param>
        /// <returns></returns>
        public bool uploadFile(string localFile, string targetObject, CloudUpLoad form, ref string errMsg,string preSignature="",string sigTime="")
        {
            FileStream stream = new FileStream(localFile, FileMode.Open, FileAccess.Read);
            long fileLength = stream.Length;
            if (fileLength > 1024 * 1024 * 1024)
            {
                if (uploadLargeFile(localFile, targetObject, form, ref errMsg))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                //构造待签名串
                var policy_head = "PUT" + "\n" +
                                 "" + "\n" +
                                 contentType + "\n";
                var policy_foot = "\n" +
                                "/" + _bucketName + "/" +
                                 targetObject;

                //上传GMT服务器时间字符串
                var signatureTime = "";
                //获取签名
                string signature = string.Empty;
                if (string.IsNullOrEmpty(preSignature))
                {
                    signature = get_assign(policy_head, policy_foot, ref signatureTime);
                    if (string.IsNullOrEmpty(signature))
                    {
                        if (stream != null)
                        {
                            stream.Close();
                        }
                        InfoLog.write("获取签名失败: " + errMsg, true);
                        return false;
                    }
                }
                else
                {
                    signature = preSignature;
                    if (!string.IsNullOrEmpty(sigTime))
                    {
                        signatureTime = sigTime;
                    }
                    else
                    {
                        signatureTime = string.Format("{0:R}", DateTime.UtcNow);
                    }
                }

                if (!string.IsNullOrEmpty(signature))
                {
                    string url = string.Empty;
                    if (_host.StartsWith(RibbonMain.protocol))
                    {
                        url = string.Format("{0}{1}{2}",_host, (_host.EndsWith("/")?"":"/"), targetObject);
                    }
                    else
                    {
                        url = string.Format(RibbonMain.protocol +
                        "{0}.{1}/{2}",
                        _bucketName, _host,
                        targetObject);
                    }

                    HttpWebRequest httpWR = WebRequest.Create(url) as HttpWebRequest;
                    if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                    {
                        ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                        httpWR.ProtocolVersion = System.Net.HttpVersion.Version10;
                    }
                    Stream writeStream = null;
                    try
                    {
                        httpWR.ContentLength = stream.Length;

                        //KeepAlive==true = 批量处理速度会快  但存在隐患 偶尔会报ErrorInternalError
                        httpWR.KeepAlive = false;

                        httpWR.Date = DateTime.Parse(signatureTime);
                        if (GetWebMessage.Cookiemsg != null)
                        {
                            httpWR.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                        }
                        httpWR.Method = "PUT";
                        httpWR.ContentType = contentType;
                        httpWR.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);
                        writeStream = httpWR.GetRequestStream();
                        int size = 1024 * 1024;
                        byte[] buffer = new byte[size];
                        long writeSize = 0;
                        int percentstep;
                        long uplength = 0;
                        do
                        {
                            writeSize = stream.Read(buffer, 0, size);
                            uplength += writeSize;
                            percentstep = (int)(uplength * 100 / stream.Length);
                            writeStream.Write(buffer, 0, (int)writeSize);
                            if (form != null)
                            {
                                form.changeProgressBar(100, percentstep);
                            }
                        } while (writeSize >= size);
                    }
                    catch (Exception e1)
                    {
                        InfoLog.write(e1.Message, true);
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Close();
                        }
                        if (writeStream != null)
                        {
                            try
                            {
                                writeStream.Close();
                            }
                            catch
                            {
                            }
                        }
                    }

                    //远程响应
                    string eTag = "";
                    HttpWebResponse httpResponse = null;
                    try
                    {
                        httpResponse = httpWR.GetResponse() as HttpWebResponse;
                    }
                    catch (WebException ex)
                    {
                        if (ex.Response == null)
                        {
                            errMsg = ex.Message;
                            return false;
                        }
                        Stream receiveStream = ex.Response.GetResponseStream();
                        string httpResult = get_httpResult(receiveStream);

                        errMsg = httpResult;
                        return false;
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        return false;
                    }
                    eTag = httpResponse.Headers.Get("ETag");
                    httpResponse.Close();
                    if (eTag == "")
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool uploadFile(UnionedCloudUploadForm form, string localFile, string targetObject, ref string errMsg, string preSignature = "", string sigTime = "")
        {
            FileStream stream = new FileStream(localFile, FileMode.Open, FileAccess.Read);
            long fileLength = stream.Length;
            if (fileLength > 1024 * 1024 * 1024)
            {
                if (uploadLargeFile(form, localFile, targetObject, ref errMsg))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                //构造待签名串
                var policy_head = "PUT" + "\n" +
                                 "" + "\n" +
                                 contentType + "\n";
                var policy_foot = "\n" +
                                "/" + _bucketName + "/" +
                                 targetObject;

                //上传GMT服务器时间字符串
                var signatureTime = "";
                //获取签名
                string signature = string.Empty;
                if (string.IsNullOrEmpty(preSignature))
                {
                    signature = get_assign(policy_head, policy_foot, ref signatureTime);
                    if (string.IsNullOrEmpty(signature))
                    {
                        if (stream != null)
                        {
                            stream.Close();
                        }
                        InfoLog.write("获取签名失败: " + errMsg, true);
                        return false;
                    }
                }
                else
                {
                    signature = preSignature;
                    if (!string.IsNullOrEmpty(sigTime))
                    {
                        signatureTime = sigTime;
                    }
                    else
                    {
                        signatureTime = string.Format("{0:R}", DateTime.UtcNow);
                    }
                }

                if (!string.IsNullOrEmpty(signature))
                {
                    string url = string.Empty;
                    if (_host.StartsWith(RibbonMain.protocol))
                    {
                        url = string.Format("{0}{1}{2}", _host, (_host.EndsWith("/") ? "" : "/"), targetObject);
                    }
                    else
                    {
                        url = string.Format(RibbonMain.protocol +
                        "{0}.{1}/{2}",
                        _bucketName, _host,
                        targetObject);
                    }

                    HttpWebRequest httpWR = WebRequest.Create(url) as HttpWebRequest;
                    if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                    {
                        ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                        httpWR.ProtocolVersion = System.Net.HttpVersion.Version10;
                    }
                    Stream writeStream = null;
                    try
                    {
                        httpWR.ContentLength = stream.Length;

                        //KeepAlive==true = 批量处理速度会快  但存在隐患 偶尔会报ErrorInternalError
                        httpWR.KeepAlive = false;

                        httpWR.Date = DateTime.Parse(signatureTime);
                        if (GetWebMessage.Cookiemsg != null)
                        {
                            httpWR.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                        }
                        httpWR.Method = "PUT";
                        httpWR.ContentType = contentType;
                        httpWR.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);
                        writeStream = httpWR.GetRequestStream();
                        int size = 1024 * 1024;
                        byte[] buffer = new byte[size];
                        long writeSize = 0;
                        int percentstep;
                        long uplength = 0;
                        do
                        {
                            writeSize = stream.Read(buffer, 0, size);
                            uplength += writeSize;
                            percentstep = (int)(uplength * 100 / stream.Length);
                            writeStream.Write(buffer, 0, (int)writeSize);
                            if (form != null)
                            {
                                form.changeProgressBar(100, percentstep);
                            }
                        } while (writeSize >= size);
                    }
                    catch (Exception e1)
                    {
                        InfoLog.write(e1.Message, true);
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Close();
                        }
                        if (writeStream != null)
                        {
                            try
                            {
                                writeStream.Close();
                            }
                            catch
                            {
                            }
                        }
                    }

                    //远程响应
                    string eTag = "";
                    HttpWebResponse httpResponse = null;
                    try
                    {
                        httpResponse = httpWR.GetResponse() as HttpWebResponse;
                    }
                    catch (WebException ex)
                    {
                        if (ex.Response == null)
                        {
                            errMsg = ex.Message;
                            return false;
                        }
                        Stream receiveStream = ex.Response.GetResponseStream();
                        string httpResult = get_httpResult(receiveStream);

                        errMsg = httpResult;
                        return false;
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        return false;
                    }
                    eTag = httpResponse.Headers.Get("ETag");
                    httpResponse.Close();
                    if (eTag == "")
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// 大文件上传
        /// </summary>
        /// <param name="localFile"></param>
        /// <param name="targetObject"></param>
        /// <param name="form"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool uploadLargeFile(string localFile,string targetObject,Form form,ref string errMsg)
        {
            FileInfo finfo = new FileInfo(localFile);
            long fSize = finfo.Length;
            var newErrorMsg = "";
            var uploadID = get_uploadID(targetObject, ref newErrorMsg);
            if (uploadID == "")
            {
                errMsg = newErrorMsg;
                return false;
            }
            
            long perSize = (1024 * 1024) * 2;
            double d_fSize = Convert.ToDouble(fSize);
            double d_perSize = Convert.ToDouble(perSize);
            int sliceNum = Convert.ToInt32(Math.Ceiling(d_fSize/d_perSize));
            string ETag = "";

            XmlDocument resultXml = new XmlDocument();
            resultXml.LoadXml("<CompleteMultipartUpload/>");
            XmlNode resultNode = resultXml.SelectSingleNode("CompleteMultipartUpload");


            int errorNum = 3;//出错三次则认为本次上传失败

            for (int i = 0; i < sliceNum; i++)
            {
                long curStart = i * perSize;
                long curEnd = ((i + 1) * perSize) - 1;
                if (curEnd > fSize - 1)
                {
                    curEnd = fSize - 1;
                }
                newErrorMsg = "";
                bool succ = uploadPart(localFile, targetObject, uploadID, i, curStart, curEnd, ref ETag, ref newErrorMsg);
                if (!succ)
                {
                    i--;
                    errorNum--;
                    if (errorNum == 0)
                    {
                        errMsg = newErrorMsg;
                        return false;
                    }
                }
                else
                {
                    XmlNode partNode = resultXml.CreateElement("Part");
                    XmlNode partNumberNode = resultXml.CreateElement("PartNumber");
                    partNumberNode.InnerText = (i + 1).ToString();
                    XmlNode eTagNode = resultXml.CreateElement("ETag");
                    eTagNode.InnerText = ETag;
                    partNode.AppendChild(partNumberNode);
                    partNode.AppendChild(eTagNode);
                    resultNode.AppendChild(partNode);
                    
                }
            }
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            XmlTextWriter xmlWriter = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
            xmlWriter.Formatting = Formatting.Indented;
            resultXml.Save(xmlWriter);
            System.IO.StreamReader sr = new System.IO.StreamReader(ms, System.Text.Encoding.UTF8);
            ms.Position = 0;
            string uploadXml = sr.ReadToEnd();
            sr.Close();
            ms.Close();
            newErrorMsg = "";
            completeUpload(targetObject, uploadID, fSize, uploadXml, ref newErrorMsg);

            if (newErrorMsg != "")
            {
                errMsg = newErrorMsg;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 大文件上传
        /// </summary>
        /// <param name="localFile"></param>
        /// <param name="targetObject"></param>
        /// <param name="form"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool uploadLargeFile(UnionedCloudUploadForm form, string localFile, string targetObject, ref string errMsg)
        {
            FileInfo finfo = new FileInfo(localFile);
            long fSize = finfo.Length;
            var newErrorMsg = "";
            var uploadID = get_uploadID(targetObject, ref newErrorMsg);
            if (uploadID == "")
            {
                errMsg = newErrorMsg;
                return false;
            }

            long perSize = (1024 * 1024) * 2;
            double d_fSize = Convert.ToDouble(fSize);
            double d_perSize = Convert.ToDouble(perSize);
            int sliceNum = Convert.ToInt32(Math.Ceiling(d_fSize / d_perSize));
            string ETag = "";

            XmlDocument resultXml = new XmlDocument();
            resultXml.LoadXml("<CompleteMultipartUpload/>");
            XmlNode resultNode = resultXml.SelectSingleNode("CompleteMultipartUpload");


            int errorNum = 3;//出错三次则认为本次上传失败

            for (int i = 0; i < sliceNum; i++)
            {
                long curStart = i * perSize;
                long curEnd = ((i + 1) * perSize) - 1;
                if (curEnd > fSize - 1)
                {
                    curEnd = fSize - 1;
                }
                newErrorMsg = "";
                bool succ = uploadPart(localFile, targetObject, uploadID, i, curStart, curEnd, ref ETag, ref newErrorMsg);
                if (!succ)
                {
                    i--;
                    errorNum--;
                    if (errorNum == 0)
                    {
                        errMsg = newErrorMsg;
                        return false;
                    }
                }
                else
                {
                    XmlNode partNode = resultXml.CreateElement("Part");
                    XmlNode partNumberNode = resultXml.CreateElement("PartNumber");
                    partNumberNode.InnerText = (i + 1).ToString();
                    XmlNode eTagNode = resultXml.CreateElement("ETag");
                    eTagNode.InnerText = ETag;
                    partNode.AppendChild(partNumberNode);
                    partNode.AppendChild(eTagNode);
                    resultNode.AppendChild(partNode);

                }
            }
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            XmlTextWriter xmlWriter = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
            xmlWriter.Formatting = Formatting.Indented;
            resultXml.Save(xmlWriter);
            System.IO.StreamReader sr = new System.IO.StreamReader(ms, System.Text.Encoding.UTF8);
            ms.Position = 0;
            string uploadXml = sr.ReadToEnd();
            sr.Close();
            ms.Close();
            newErrorMsg = "";
            completeUpload(targetObject, uploadID, fSize, uploadXml, ref newErrorMsg);

            if (newErrorMsg != "")
            {
                errMsg = newErrorMsg;
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 获取上传ID
        /// </summary>
        /// <param name="targetObject"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string get_uploadID(string targetObject,ref string errMsg)
        {
            string uploadID = "";
            string queryContentStr = "uploads";
            string getUrl = _host.StartsWith(RibbonMain.protocol)
                ? string.Format("{0}{1}{2}?{3}", _host, (_host.EndsWith("/") ? "" : "/"), targetObject, queryContentStr)
                : string.Format(RibbonMain.protocol +
                "{0}.{1}/{2}?{3}",
                _bucketName, _host,
                targetObject,queryContentStr);

            HttpWebRequest httpWR = WebRequest.Create(getUrl) as HttpWebRequest;
            if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                httpWR.ProtocolVersion = System.Net.HttpVersion.Version10;
            }
            string date = DateTime.Now.ToString();
            if (GetWebMessage.Cookiemsg != null)
            {
                httpWR.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
            }
            httpWR.KeepAlive = false;
            httpWR.Method = "POST";
            httpWR.ContentType = contentType;

            string head = "POST" + "\n" +
                              "" + "\n" +
                              "application/octet-stream" + "\n";

            string foot = string.Format("\n/{0}/{1}?uploads",
                _bucketName, targetObject);


            //上传GMT服务器时间字符串
            //GMT格式
            string signatureTime = "";
            //获取签名
            string signature = get_assign(head, foot, ref signatureTime);
            if (string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(signatureTime))
            {
                errMsg = "获取签名失败";
                return "";
            }

            httpWR.Date = DateTime.Parse(signatureTime);

            httpWR.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);

            HttpWebResponse httpResponse = null;
            try
            {
                httpResponse = httpWR.GetResponse() as HttpWebResponse;
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                {
                    errMsg = ex.Message;
                    return "";
                }
                Stream receiveStream = ex.Response.GetResponseStream();
                string httpResult = get_httpResult(receiveStream);

                errMsg = httpResult;
                return "";
            }

            Stream responseStream = httpResponse.GetResponseStream();
            string result = get_httpResult(responseStream);
            httpResponse.Close();
            uploadID = getTextFromXml(result, "//InitiateMultipartUploadResult/UploadId");
            return uploadID;
        }
        /// <summary>
        /// 分片断点续传
        /// </summary>
        /// <param name="localFile">待上传本地文件路径</param>
        /// <param name="targetObject">上传到服务器上的文件名</param>
        /// <param name="uploadID"></param>
        /// <param name="partNum"></param>
        /// <param name="startPos"></param>
        /// <param name="endPos"></param>
        /// <param name="ETag"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool uploadPart(string localFile,string targetObject,string uploadID,int partNum,long startPos,long endPos,ref string ETag, ref string errMsg)
        {
            /* ***** x-oss-head头信息可有可无，但如果有需要将头信息参与签名 **** */
            //设置传输块大小=每片大小
            string x_oss_head_content_range = string.Format("x-oss-copy-source-range:bytes={0}-{1}", startPos, endPos);
            
            //构造待签名串
            string policy_head = "PUT" + "\n" +
                              "" + "\n" +
                              contentType + "\n";

            string policy_foot =string.Format( "\n{0}\n/{1}/{2}?partNumber={3}&uploadId={4}",
                                                 x_oss_head_content_range,
                                                _bucketName, targetObject,
                                                partNum + 1, uploadID);

            //上传GMT服务器时间字符串
            string signatureTime = "";

            //获取签名
            string Signature = get_assign(policy_head, policy_foot, ref signatureTime);
            if (string.IsNullOrEmpty(Signature) || string.IsNullOrEmpty(signatureTime))
            {
                errMsg = "获取签名失败";
                return false;
            }
            string url = _host.StartsWith(RibbonMain.protocol)
                ? string.Format("{0}{1}{2}?partNumber={3}&uploadId={4}", _host, (_host.EndsWith("/") ? "" : "/"), targetObject, partNum + 1, uploadID)
                : string.Format(RibbonMain.protocol +
                "{0}.{1}/{2}?partNumber={3}&uploadId={4}",
                _bucketName, _host,
                targetObject, partNum + 1, uploadID);

            
            HttpWebRequest httpWR = WebRequest.Create(url) as HttpWebRequest;
            if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                httpWR.ProtocolVersion = System.Net.HttpVersion.Version10;
            }
            string date = DateTime.Now.ToString();

            httpWR.KeepAlive = false;
            if (GetWebMessage.Cookiemsg != null)
            {
                httpWR.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
            }
            httpWR.Method = "PUT";
            httpWR.ContentType = contentType;
            httpWR.Date = DateTime.Parse(signatureTime);
            httpWR.Headers.Add(x_oss_head_content_range);
            httpWR.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + Signature);

            Stream writeStream = httpWR.GetRequestStream();
            FileStream stream = new FileStream(localFile, FileMode.Open, FileAccess.Read);
            int size = 1024 * 1024;
            byte[] buffer = new byte[size];
            stream.Position = startPos;
            long writeSize = 0;
            do
            {
                writeSize = stream.Read(buffer, 0, size);//这里限制了读取大小，才能实现大文件的分片数据读写，防止一次性把数据读到内存之后冲爆内存
                if (stream.Position > endPos)
                {
                    writeSize = endPos - (stream.Position - writeSize) + 1;
                    writeStream.Write(buffer, 0, (int)writeSize);
                    break;
                }
                writeStream.Write(buffer, 0, (int)writeSize);
            } while (writeSize >= size);
            stream.Close();
            writeStream.Close();
            HttpWebResponse httpResponse = null;
            try
            {
                httpResponse = httpWR.GetResponse() as HttpWebResponse;
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                {
                    errMsg = ex.Message;
                    return false;
                }
                Stream receiveStream = ex.Response.GetResponseStream();
                string httpResult = get_httpResult(receiveStream);

                errMsg = httpResult;
                return false;
            }
            ETag = httpResponse.Headers.Get("ETag");
            httpResponse.Close();
            if (ETag == "")
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 完成分片上传
        /// </summary>
        /// <param name="targetObject"></param>
        /// <param name="uploadID"></param>
        /// <param name="fSize"></param>
        /// <param name="uploadXml"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string completeUpload(string targetObject,string uploadID,long fSize,string uploadXml,ref string errMsg)
        {
            string backStr = "";


            //构造待签名串
            var policy_head = "POST" + "\n" +
                              "" + "\n" +
                              contentType + "\n";

            var policy_foot = string.Format("\n/{0}/{1}?uploadId={2}",
                                                _bucketName, targetObject, uploadID);

            //上传GMT服务器时间字符串
            string signatureTime = "";

            //获取签名
            string signature = get_assign(policy_head, policy_foot, ref signatureTime);

            if (!string.IsNullOrEmpty(signature))
            {
                string url = _host.StartsWith(RibbonMain.protocol)
                    ? string.Format("{0}{1}{2}?&uploadId={3}", _host, (_host.EndsWith("/") ? "" : "/"), targetObject, uploadID)
                    : string.Format(RibbonMain.protocol +
                    "{0}.{1}/{2}?&uploadId={3}",
                    _bucketName, _host,
                    targetObject, uploadID);

                HttpWebRequest httpWR = WebRequest.Create(url) as HttpWebRequest;
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    httpWR.ProtocolVersion = System.Net.HttpVersion.Version10;
                }
                httpWR.Timeout = 30 * 1000;
                httpWR.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                httpWR.Accept = "*/*";
                if (GetWebMessage.Cookiemsg != null)
                {
                    httpWR.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                }
                string date = DateTime.Now.ToString();

                httpWR.KeepAlive = false;

                httpWR.Date = DateTime.Parse(signatureTime);
                httpWR.Method = "POST";
                httpWR.ContentType = contentType;

                httpWR.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);
                httpWR.Proxy = null;
                ServicePointManager.DefaultConnectionLimit = 50;

                byte[] posBytes = System.Text.Encoding.Default.GetBytes(uploadXml);
                httpWR.ContentLength = posBytes.Length;
                Stream resStream = httpWR.GetRequestStream();
                resStream.Write(posBytes, 0, posBytes.Length);
                resStream.Close();

                HttpWebResponse httpResponse = null;
                try
                {
                    httpResponse = httpWR.GetResponse() as HttpWebResponse;
                }
                catch (WebException ex)
                {
                    if (ex.Response == null)
                    {
                        errMsg = ex.Message;
                        return null;
                    }
                    Stream receiveStream1 = ex.Response.GetResponseStream();
                    string httpResult = get_httpResult(receiveStream1);

                    errMsg = httpResult;
                    return null;
                }
                Stream receiveStream = httpResponse.GetResponseStream();
                string result = get_httpResult(receiveStream);
                httpResponse.Close();
                XmlDocument resultXml = new XmlDocument();
                resultXml.LoadXml(result);
                XmlNodeList resultNodeList = resultXml.SelectNodes("//CopyPartResult");
                if (resultNodeList.Count > 0)
                {
                    XmlNode copyPartResultNode = resultNodeList[0];
                    XmlNode eTagNode = copyPartResultNode.SelectSingleNode("ETag");
                    backStr = eTagNode.InnerText;
                }
                else
                {
                    return "";
                }
                return backStr;
            }
            else
            {
                return "";
            }
        }

        //从xml文本中读取指定节点的内容并返回
        private string getTextFromXml(string xmlStr, string nodePath)
        {
            string result = "";
            XmlDocument resultXml = new XmlDocument();
            resultXml.LoadXml(xmlStr);
            XmlNodeList nodeList = resultXml.SelectNodes(nodePath);
            if (nodeList.Count > 0)
            {
                XmlNode node = nodeList[0];
                result = node.InnerText;
            }
            else
            {
                return "";
            }
            return result;
        }
        /// <summary>
        /// 获取返回信息
        /// </summary>
        /// <param name="receiveStream"></param>
        /// <returns></returns>
        private string get_httpResult(Stream receiveStream)
        {
            Encoding encode = Encoding.GetEncoding("utf-8");
            StreamReader readStream = new StreamReader(receiveStream, encode);
            Char[] read = new Char[256];
            int count = readStream.Read(read, 0, 256);
            string result = "";
            while (count > 0)
            {
                result = result + (new String(read, 0, count));
                count = readStream.Read(read, 0, 256);
            }
            readStream.Close();
            return result;
        }
        /// <summary>
        /// 获取OSS链接信息 nType=0表示大文件 nType=1表示小文件
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int get_OSSInfo(ref string errMsg, int nType)
        {
            int bRet = 0;
            //确定上传参数
            var targetObject = System.Guid.NewGuid().ToString("N");
            HttpWebRequest httpWR = null;
            HttpWebResponse response = null;
            Stream receiveStream = null;
            string result = string.Empty;
            string bucketName = string.Empty;
            string[] bucketNameArray = null;
            try
            {
                httpWR = WebRequest.Create(OssInfoURL) as HttpWebRequest;
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    httpWR.ProtocolVersion = System.Net.HttpVersion.Version10;
                }
                httpWR.KeepAlive = false;
                httpWR.Method = "GET";
                httpWR.Proxy = null;
                if (GetWebMessage.Cookiemsg != null)
                {
                    httpWR.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                }
                response = httpWR.GetResponse() as HttpWebResponse;
                receiveStream = response.GetResponseStream();
                //OSSAccessKeyId or uploadurl
                string head = get_httpResult(receiveStream);
                OSSAccessKeyId = response.Headers["ID"];
                bucketName = response.Headers["bucket"];
                if (!string.IsNullOrEmpty(bucketName))
                {
                    bucketNameArray = bucketName.Split(',');
                    
                    if (nType<0||nType>bucketNameArray.Length-1)
                    {
                        bRet = -1;
                    }
                    else
                    {
                        BucketName = bucketNameArray[nType];
                    }
                }
                else
                {
                    bRet = -1;
                }
            }
            catch (Exception ex)
            {
                errMsg = errMsg +ex.Message;
                bRet = -1;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
            return bRet;
        }
        /// <summary>
        /// 对响应的签名串，字符串编码 UTF8
        /// </summary>
        /// <param name="policy_head">待签名字符串</param>
        /// <param name="policy_foot">待签名字符串</param>
        /// <param name="signatureTime">OSS响应时间 DateTime.parse(signatureTime)转为DateTime类型</param>
        /// <param name="isUtf8">是否编码UTF8</param>
        /// <returns></returns>
        private string get_assign(string policy_head, string policy_foot, ref string signatureTime, bool isUtf8 = false)
        {
            try
            {
                var guid_str = System.Guid.NewGuid().ToString("N");
                HttpWebRequest httpWR = WebRequest.Create(SignatureURL) as HttpWebRequest;
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    httpWR.ProtocolVersion = System.Net.HttpVersion.Version10;
                }
                httpWR.KeepAlive = false;
                if (GetWebMessage.Cookiemsg != null)
                {
                    httpWR.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                }
                httpWR.Method = "POST";
                httpWR.ContentType = @"application/x-www-form-urlencoded";

                var pstring = @"policy_pre=" + Uri.EscapeDataString(policy_head) + "&policy_next=" + Uri.EscapeDataString(policy_foot);
                var reqStream = httpWR.GetRequestStream();

                byte[] postData = System.Text.Encoding.UTF8.GetBytes(pstring);
                reqStream.Write(postData, 0, postData.Length);
                reqStream.Close();

                var response = httpWR.GetResponse() as HttpWebResponse;
                var receiveStream = response.GetResponseStream();
                string head = get_httpResult(receiveStream);

                var signature = response.Headers["Signature"];
                signatureTime = response.Headers["DateTime"];
                response.Close();

                return signature;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 批量获取签名 为避免文本内容中的字符影响程序传输，将签名内容进行开启压缩->base64压缩->Sting化->字符化处理
        /// </summary>
        /// <param name="signatureContent">待签名内容</param>
        /// <param name="signatureReturn">待签名内容执行结果内容</param>
        /// <param name="errMsg"></param>
        /// <param name="useGzip">内容签名是否压缩 默认不压缩</param>
        /// <param name="useBase64">内容是否编码</param>
        /// <returns></returns>
        public int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg,bool useGzip=false,bool useBase64 = false)
        {
            if (string.IsNullOrEmpty(signatureContent))
            {
                errMsg = "get_assign 批量: ErrorNullParameters";
                return 1;
            }
            int bRet = 0;
            HttpWebRequest httpWR = null;
            HttpWebResponse response = null;
            Stream requestStream = null;
            Stream receiveStream = null;
            GZipStream gzip = null;
            StreamReader sr = null;
            string result = string.Empty;
            byte[] postData = null;
            byte[] postBytes = null;
            try
            {
                InfoLog.write("本次要签名字符串为:"+ signatureContent, true);
                httpWR = WebRequest.Create(BatchSignatureURL) as HttpWebRequest;
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    httpWR.ProtocolVersion = System.Net.HttpVersion.Version10;
                }
                if (GetWebMessage.Cookiemsg != null)
                {
                    httpWR.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                }
                httpWR.Method = "POST";
                httpWR.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                httpWR.Accept = "*/*";
                httpWR.ContentType = "text/html";
                httpWR.Proxy = null;
                if (useGzip)
                {
                    httpWR.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }
                postData = System.Text.Encoding.UTF8.GetBytes(signatureContent);

                postData = System.Text.Encoding.UTF8.GetBytes(signatureContent);

                if (useGzip)
                {
                    string str_base64 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(signatureContent));
                    postBytes = ZipUtils.GZipCompressString2("sign_json=" + str_base64);
                    InfoLog.write(string.Format("<{0}>","sign_json="+str_base64), true);
                }
                else if (useBase64)
                {
                    postBytes = System.Text.Encoding.UTF8.GetBytes(string.Format("sign_json={0}", System.Convert.ToBase64String(postData)));
                }
                else
                {
                    postBytes = postData;
                }

                httpWR.ContentLength = postBytes.Length;
                requestStream = httpWR.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();

                response = httpWR.GetResponse() as HttpWebResponse;
                receiveStream = response.GetResponseStream();
                //当使用Gzip压缩的时候返回结果判断
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    gzip = new System.IO.Compression.GZipStream(receiveStream, System.IO.Compression.CompressionMode.Decompress);
                    sr = new System.IO.StreamReader(gzip, System.Text.Encoding.GetEncoding("utf-8"));
                }
                else
                {
                    sr = new System.IO.StreamReader(receiveStream, System.Text.Encoding.GetEncoding("utf-8"));
                }
                signatureReturn = sr.ReadToEnd();
                InfoLog.write("本次签名字符串长度为:" + signatureReturn.Length, true);
            }
            catch (System.Net.WebException ex)
            {
                errMsg = ex.Message;
                bRet = 4;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                bRet = 4;
            }
            finally
            {
                if (requestStream != null)
                {
                    requestStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (sr != null)
                {
                    sr.Close();
                }
                if (gzip != null)
                {
                    gzip.Close();
                }
            }
            return bRet;
        }

    }
}
