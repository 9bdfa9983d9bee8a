/*
 * Uploads local files to an OSS-style object store and asks the application's server to sign each
 * request, so no secret key is held here. The constructor derives the endpoints from
 * Globals.ThisAddIn.GlobalIp. get_OSSInfo fills the access key id and bucket, and uploads need
 * these first. uploadFile sends files up to 1 GiB in one signed PUT and passes larger ones to
 * uploadLargeFile. That path runs get_uploadID, then uploadPart for each 2 MiB piece, then
 * completeUpload. Each step sends a method string and a canonicalized resource to get_assign and
 * reuses the returned time as the Date header.
 */
namespace MiveTix.utils {
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.XPath;
    using System.Timers;
    using System.Linq;



    public class PelleRiaSDK {
        private System.Timers.Timer timer1;

        /// <summary>
        /// Sent as the Content-Type header and also written into each signed method string, so the
        /// header and the signature only match while the two agree.
        /// </summary>
        private string contentType;

        private string _SignatureURL;
        private string _OssInfoURL;
        /// <summary>
        /// Public field set only by the constructor; the batch get_assign overload posts to it.
        /// </summary>
        public string BatchSignatureURL;
        /// <summary>
        /// Goes into every Authorization header as 'OSS id:signature'; get_OSSInfo sets it from the
        /// ID response header.
        /// </summary>
        private string _OSSAccessKeyId;
        /// <summary>
        /// Base URL that object keys are appended to, as host/key; it comes from
        /// Globals.ThisAddIn.OssPath or the Host setter, and get_OSSInfo does not set it.
        /// </summary>
        private string _host;
        /// <summary>
        /// Appears in every canonicalized resource as /bucket/key but never in the request URL, so
        /// it has to name the bucket that Host addresses.
        /// </summary>
        private string _bucketName;
        private bool _succGetInfo;



        public string SignatureURL {
            get { return _SignatureURL; }
            set { _SignatureURL = value; }
        }

        public string OssInfoURL {
            get { return _OssInfoURL; }
            set { _OssInfoURL = value; }
        }

        public string OSSAccessKeyId {
            get { return this._OSSAccessKeyId; }
            set { this._OSSAccessKeyId = value; }
        }

        public string Host {
            get { return this._host; }
            set { this._host = value; }
        }

        public string BucketName {
            get { return this._bucketName; }
            set { this._bucketName = value; }
        }

        public bool SuccGetInfo {
            get { return this._succGetInfo; }
            set { this._succGetInfo = value; }
        }

       /// <summary>
       /// Cookie sent only by the batch get_assign; the single-signature get_assign takes its
       /// cookie from GetWebMessage.Cookiemsg instead.
       /// </summary>
       public string CookieInfo { get; set; }



        /// <summary>
        /// Starts every endpoint and credential empty, then fills Host from a manually entered OSS
        /// path when one exists. If GlobalIp is empty, the endpoint URLs stay empty, signing then
        /// fails and uploads return false.
        /// </summary>
        public PelleRiaSDK(string host = "", string ossActionBaseURI = "") {
            timer1 = new System.Timers.Timer(1000);
            contentType = "application/octet-stream";
            this._SignatureURL = "";
            this._OssInfoURL = "";
            this._OSSAccessKeyId = "";
            this._host = "";
            this._bucketName = "";
            if (Globals.ThisAddIn.OssPath != "") {//优先使用手动输入的OSS
                Host = Globals.ThisAddIn.OssPath;
            }

            string fullUrl = Globals.ThisAddIn.GlobalIp;
            if (fullUrl != "") {
                //去掉http://前缀。
                if (fullUrl.StartsWith("http://")) {
                    fullUrl = fullUrl.Substring("http://".Length);
                }
                //去掉域名后面的反斜线
                if (fullUrl.EndsWith("/")) {
                    fullUrl = fullUrl.Substring(0, fullUrl.Length - 1);
                }
                SignatureURL = "http://" + fullUrl +"/evredor_yy/ypt/uploadres/getSignature";
                BatchSignatureURL = "http://" + fullUrl + "/evredor_yy/ypt/uploadres/batchGetSignature";
                OssInfoURL = "http://" + fullUrl + "/evredor_yy/ypt/uploadres/getOssInfo";
            }
        }

        //上传单个文件
        public bool uploadFile(string localFile, string targetObject, MiveTix.views.CloudUpLoad form, ref string errMsg, string preSignature = "", string sigTime = "") {
            // The file is opened first so its length can choose the path. Above 1,073,741,824
            // bytes it is closed and sent as a multipart upload, and preSignature and sigTime are
            // not passed on.
            FileStream fs = new FileStream(localFile, FileMode.Open, FileAccess.Read);

            if (fs.Length > 1024 * 1024 * 1024) {
                fs.Close();
                return uploadLargeFile(localFile, targetObject, form, ref errMsg);
            }

            string type = "";
            string httpMethod = string.Format("PUT\n{0}\n{1}\n", type, contentType);
            string canonicalizedResource = string.Format("\n/{0}/{1}", _bucketName, targetObject);
            string signatureTime = "";
            string signature = string.Empty;
            // Without a presigned value, asks the server to sign
            // 'PUT\n\napplication/octet-stream\n' with '\n/bucket/key'. With a presigned value,
            // uses the caller's time, or else the current UTC in RFC 1123 form ('R'), because this
            // time becomes the Date header.
            if (string.IsNullOrEmpty(preSignature)) {
                signature = get_assign(httpMethod, canonicalizedResource, ref signatureTime, false);
                if (string.IsNullOrEmpty(signature)) {
                    if (fs != null) {
                        fs.Close();
                    }
                    InfoLog.WriteLog("获取签名失败: " + errMsg);
                    return false;
                }
            } else {
                signature = preSignature;
                if (!string.IsNullOrEmpty(sigTime)) {
                    signatureTime = sigTime;
                } else {
                    signatureTime = string.Format("{0:R}", DateTime.UtcNow);
                }
            }

            if (!string.IsNullOrEmpty(signature)) {
                string url = string.Format("{0}/{1}", _host, targetObject);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                Stream writeStream = null;

                try {
                    request.ContentLength = fs.Length;
                    request.KeepAlive = false;
                    request.Date = DateTime.Parse(signatureTime);
                    request.Method = "PUT";
                    request.ContentType = contentType;

                    // The Date header carries the signing time and Authorization pairs the key id
                    // with the signature, so both must come from the same get_assign reply.
                    request.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);


                    writeStream = request.GetRequestStream();
                    // Copies 1,024 bytes at a time and reports a percentage after each write. For
                    // a 3,000-byte file the reports are 34, 68 and 100, and the loop stops after
                    // the 952-byte read because a short read marks the end of the file.
                    int count = 1024;
                    byte[] btArray = new byte[count];
                    long contentLength = 0;
                    int nProgress = 0;
                    long lProgress = 0;
                    do {
                        contentLength = fs.Read(btArray, 0, count);
                        lProgress += contentLength;
                        nProgress = (int)((lProgress * 100) / fs.Length);
                        writeStream.Write(btArray, 0, (int)contentLength); //开始写入文件流
                        if (form != null) {
                            form.changeProgressBar.Invoke(100, nProgress); //回参待发生回调时 处理
                        }
                    }
                    while (contentLength >= count);
                } catch (Exception ex) {
                    // Errors while writing are only logged; control still reaches GetResponse,
                    // whose outcome decides the return value.
                    InfoLog.WriteLog(ex.Message);
                } finally {
                    // Both streams close whether or not the copy succeeded; closing the request
                    // stream completes the body before the response is requested.
                    if (fs != null) {
                        fs.Close();
                    }
                    if (writeStream != null) {
                        writeStream.Close();
                    }
                }

                string etag = "";
                HttpWebResponse response = null;

                try {
                    response = request.GetResponse() as HttpWebResponse;

                } catch (WebException wex) {
                    // A WebException without a response means nothing came back, so its message is
                    // used. With a response, the server's error body becomes errMsg.
                    if (wex.Response == null) {
                        errMsg = wex.Message;
                        return false;
                    }
                    Stream receiveStream = wex.Response.GetResponseStream();
                    string serviceresponse = get_httpResult(receiveStream);

                    errMsg = serviceresponse;

                    return false;
                }
                etag = response.Headers.Get("ETag");
                response.Close();
                // False only when the ETag header is present but empty; any other value returns
                // true.
                if (etag == "") {
                    return false;
                }
                return true;

            } else {
                return false;
            }
        }
        //大文件使用分片上传
        public bool uploadLargeFile(string localFile, string targetObject, System.Windows.Forms.Form form, ref string errMsg) {
            // Multipart path: gets an upload id and sends 2 MiB parts in order. Each part's number
            // and ETag go into a CompleteMultipartUpload document, which is then posted to finish
            // the upload.
            FileInfo fi = new FileInfo(localFile);
            long fsize = fi.Length;


            string stepErr = "";
            string uploadID = string.Empty;
            //step 1
            uploadID = get_uploadID(targetObject, ref stepErr);
            // An empty id means initiation failed, and stepErr holds the reason.
            if (uploadID == "") {
                errMsg = stepErr;
                return false;
            }
            // The part count is the size divided by 2,097,152 and rounded up. A 5,242,880-byte
            // file gives 2.5, so 3 parts, and the last part's endPos is clamped to 5,242,879,
            // covering bytes 4,194,304 to 5,242,879.
            long uploadPieceSize = 1024 * 1024 * 2;
            double dfsize = Convert.ToDouble(fsize);
            double pieceSize = Convert.ToDouble(uploadPieceSize);
            int uploadPieceCount = Convert.ToInt32(Math.Ceiling(dfsize / pieceSize));

            string ETag = "";

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml("<CompleteMultipartUpload/>");
            XmlNode root = xDoc.SelectSingleNode("CompleteMultipartUpload");
            // One budget of three failures for the whole upload, not reset per part. A failed part
            // is retried by stepping i back, and the third failure anywhere ends the upload with
            // that part's error.
            int reTry = 3;

            for (int i = 0; i < uploadPieceCount; i++) {
                //step 2
                long startPos = i * uploadPieceSize;
                long endPos = ((i + 1) * uploadPieceSize) - 1;
                if (endPos > fsize - 1) {
                    endPos = fsize - 1;
                }
                bool bl = false;
                stepErr = "";
                bl = uploadPart(localFile, targetObject, uploadID, i, startPos, endPos, ref ETag, ref stepErr);
                if (!bl) {
                    i--;
                    reTry--;
                    if (reTry == 0) {
                        errMsg = stepErr;
                        return false;
                    }
                } else {
                    XmlNode part = xDoc.CreateElement("Part");
                    XmlNode partNumber = xDoc.CreateElement("PartNumber");
                    // Part numbers in the document are 1-based, matching the partNumber that
                    // uploadPart puts in its URL.
                    partNumber.InnerText = (i + 1).ToString();
                    XmlNode tag = xDoc.CreateElement("ETag");
                    tag.InnerText = ETag;
                    part.AppendChild(partNumber);
                    part.AppendChild(tag);
                    root.AppendChild(part);
                }
            }

            //组织MemoryStream对象
            MemoryStream ms = new MemoryStream();
            // Serializes the document as indented UTF-8 into memory, then reads it back from
            // position 0 to get the body text for completeUpload.
            XmlTextWriter XmlWt = new XmlTextWriter(ms, System.Text.Encoding.UTF8);

            XmlWt.Formatting = System.Xml.Formatting.Indented;
            xDoc.Save(XmlWt);

            System.IO.StreamReader sr = new System.IO.StreamReader(ms, Encoding.UTF8);
            ms.Position = 0L;
            string strXML = sr.ReadToEnd();
            sr.Close();
            ms.Close();

            stepErr = "";
            // Success is judged only by whether completeUpload wrote an error into stepErr.
            completeUpload(targetObject, uploadID, fsize, strXML, ref stepErr);
            if (stepErr != "") {
                errMsg = stepErr;
                return false;
            }
            return true;
        }
        //获取uploadID
        public string get_uploadID(string targetObject, ref string errMsg) {
            // Starts a multipart upload: signs POST over '\n/bucket/key?uploads', posts to
            // host/key?uploads and returns the UploadId element of the XML reply, or "" on any
            // failure.
            string uploadId = "";
            string httpMethod = "POST";
            string canonicalizedResource = string.Format("\n/{0}/{1}?uploads", _bucketName, targetObject);
            string signatureTime = "";
            // The signed method string spells out the content type literally, so it only matches
            // the Content-Type header while contentType keeps the same value.
            string signature = get_assign("POST\n\napplication/octet-stream\n", canonicalizedResource, ref signatureTime, false);
            // A missing time counts as a signing failure because DateTime.Parse below needs it for
            // the Date header.
            if (string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(signatureTime)) {
                errMsg = "获取签名失败";
                return "";
            }


            string sub = "uploads";
            string url = @"{0}/{1}?{2}";
            url = string.Format(url, _host, targetObject, sub);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.KeepAlive = false;

            request.Method = httpMethod;
            request.ContentType = contentType;
            request.Date = DateTime.Parse(signatureTime);
            request.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);

            HttpWebResponse response = null;
            try {
                response = request.GetResponse() as HttpWebResponse;

            } catch (WebException wex) {
                if (wex.Response == null) {
                    errMsg = wex.Message;
                    return "";
                }
                Stream receiveStream = wex.Response.GetResponseStream();
                string serviceresponse = get_httpResult(receiveStream);

                errMsg = serviceresponse;
                return "";
            }

            Stream writeStream = response.GetResponseStream();
            string httpResult = get_httpResult(writeStream);
            response.Close();

            // getTextFromXml yields "" when the UploadId element is absent, which the caller
            // treats as failure.
            uploadId = getTextFromXml(httpResult, "//InitiateMultipartUploadResult/UploadId");
            return uploadId;
        }
        //上传分片
        public bool uploadPart(string localFile, string targetObject, string uploadID, int partNum, long startPos, long endPos, ref string ETag, ref string errMsg) {
            // The range header is both sent and signed, placed ahead of the path in the
            // canonicalized resource. For part index 0 of upload U this gives
            // '\nx-oss-copy-source-range:bytes=0-2097151\n/bucket/key?partNumber=1&uploadId=U'.
            string upRange = string.Format("x-oss-copy-source-range:bytes={0}-{1}", startPos, endPos);
            string httpMethod = string.Format("PUT\n{0}\n{1}\n", "", contentType);
            string canonicalizedResource = string.Format("\n{0}\n/{1}/{2}?partNumber={3}&uploadId={4}", upRange, _bucketName, targetObject, (partNum + 1), uploadID);
            string signatureTime = "";
            string signature = get_assign(httpMethod, canonicalizedResource, ref signatureTime, false);
            if (string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(signatureTime)) {
                errMsg = "获取签名失败";
                return false;
            }

            string url = "{0}/{1}?partNumber={2}&uploadId={3}";
            string upHead = upRange;
            url = string.Format(url, _host, targetObject, (partNum + 1), uploadID);
            HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(url);

            request.KeepAlive = false;

            request.Method = "PUT";
            request.ContentType = contentType;
            request.Date = DateTime.Parse(signatureTime);
            request.Headers.Add(upHead);
            request.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);

            Stream writeStream = request.GetRequestStream();

            FileStream fs = new FileStream(localFile, FileMode.Open, FileAccess.Read);
            // Reads from startPos in 1 MiB chunks; once a read carries the position past endPos,
            // only the bytes up to endPos are written. For bytes 0 to 2,097,151, two full chunks
            // go out. The third read gives 2,097,152 − (3,145,728 − 1,048,576) = 0, which writes
            // nothing and ends the loop.
            int uploadPieceSize = 1024 * 1024;
            byte[] btArray = new byte[uploadPieceSize];
            fs.Position = startPos;
            long contentLength = 0;

            do {
                contentLength = fs.Read(btArray, 0, uploadPieceSize);
                if (fs.Position > endPos) {
                    contentLength = endPos + 1 - (fs.Position - contentLength);
                }

                writeStream.Write(btArray, 0, (int)contentLength);
            }
            while (contentLength >= uploadPieceSize);

            fs.Close();
            writeStream.Close();

            HttpWebResponse response = null;
            try {
                response = request.GetResponse() as HttpWebResponse;

            } catch (WebException wex) {
                if (wex.Response == null) {
                    errMsg = wex.Message;
                    return false;
                }
                Stream receiveStream = wex.Response.GetResponseStream();
                string serviceresponse = get_httpResult(receiveStream);
                errMsg = serviceresponse;
                return false;
            }
            // The part's ETag goes back through the ref parameter so uploadLargeFile can list it
            // in the completion document.
            ETag = response.Headers.Get("ETag");
            response.Close();
            if (ETag == "") {
                return false;
            }
            return true;
        }
        //合并分片
        public string completeUpload(string targetObject, string uploadID, long fSize, string uploadXml, ref string errMsg) {
            // Finishes a multipart upload by posting the part-list XML to host/key?&uploadId=id,
            // signed over '\n/bucket/key?uploadId=id'. It returns the ETag under a CopyPartResult
            // element. It returns "" when signing fails or that element is absent, and null with
            // errMsg set on a WebException.
            string httpMethod = string.Format("POST\n{0}\n{1}\n", "", contentType);
            string canonicalizedResource = string.Format("\n/{0}/{1}?uploadId={2}", _bucketName, targetObject, uploadID);
            string signatureTime = "";
            string signature = get_assign(httpMethod, canonicalizedResource, ref signatureTime, false);
            if (!string.IsNullOrEmpty(signature)) {
                string url = "{0}/{1}?&uploadId={2}";
                url = string.Format(url, _host, targetObject, uploadID);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 30000;
                request.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                request.Accept = "*/*";
                request.KeepAlive = false;
                request.Date = DateTime.Parse(signatureTime);
                request.Method = "POST";
                request.ContentType = contentType;
                request.Headers.Add("Authorization:OSS " + OSSAccessKeyId + ":" + signature);
                request.Proxy = null;
                // This sets the connection limit for the whole process, not only for this request.
                System.Net.ServicePointManager.DefaultConnectionLimit = 50;
                byte[] bytes = System.Text.Encoding.Default.GetBytes(uploadXml);
                request.ContentLength = bytes.Length;
                Stream srcStream = request.GetRequestStream();
                srcStream.Write(bytes, 0, bytes.Length);
                srcStream.Close();

                HttpWebResponse response = null;
                try {
                    response = request.GetResponse() as HttpWebResponse;

                } catch (WebException wex) {
                    if (wex.Response == null) {
                        errMsg = wex.Message;
                        return null;
                    }
                    Stream receiveStream = wex.Response.GetResponseStream();
                    string serviceresponse = get_httpResult(receiveStream);
                    errMsg = serviceresponse;
                    return null;
                }
                Stream writeStream = response.GetResponseStream();
                string httpResult = get_httpResult(writeStream);
                response.Close();

                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(httpResult);
                XmlNodeList nodeList = xDoc.SelectNodes("//CopyPartResult");
                string ETag = "";
                if (nodeList.Count > 0) {
                    XmlNode resultNode = nodeList[0];
                    XmlNode tagNode = resultNode.SelectSingleNode("ETag");
                    ETag = tagNode.InnerText;
                } else {
                    return "";
                }
                return ETag;
            } else {
                return "";
            }
        }


       

        //根据xml及节点路径取值
        private string getTextFromXml(string xmlStr, string nodePath) {
            // Returns the inner text of the first node matching the XPath, or "" when none match;
            // malformed XML throws to the caller.
            string retStr = "";
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(xmlStr);
            XmlNodeList nodeList = xDoc.SelectNodes(nodePath);
            if (nodeList.Count > 0) {
                XmlNode resultNode = nodeList[0];
                retStr = resultNode.InnerText;
            } else {
                return "";
            }
            return retStr;
        }

        /// <summary>
        /// Drains the stream as UTF-8 text in 256-character reads until Read returns 0. It then
        /// closes the reader, which also closes the stream it wraps.
        /// </summary>
        private string get_httpResult(Stream receiveStream) {
            Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
            StreamReader readStream = new StreamReader(receiveStream, encode);
            Char[] read = new Char[256];
            int count = readStream.Read(read, 0, 256);
            String str = "";
            while (count > 0) {
                str += new String(read, 0, count);
                count = readStream.Read(read, 0, 256);
            }
            readStream.Close();
            return str;
        }

        public int get_OSSInfo(ref string errMsg, int nType) {
            // Returns 0 on success and -1 otherwise. The bucket header is split on commas and
            // indexed by nType: with 'a,b', nType 1 selects 'b' and nType 2 gives -1.
            // OSSAccessKeyId is assigned even when the bucket choice then fails.
            int code = 0;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream receiveStream = null;
            string httpResult = string.Empty;
            string headerBucket = string.Empty;
            string[] strBuckets = null;
            try {
                request = (HttpWebRequest)WebRequest.Create(OssInfoURL);
                request.KeepAlive = false;
                request.Method = "GET";
                request.Proxy = null;
                response = request.GetResponse() as HttpWebResponse;
                receiveStream = response.GetResponseStream();
                httpResult = get_httpResult(receiveStream);
                OSSAccessKeyId = response.Headers["ID"];
                headerBucket = response.Headers["bucket"];


                if (!string.IsNullOrEmpty(headerBucket)) {

                    strBuckets = headerBucket.Split(',');
                    if (nType < 0 || nType > strBuckets.Length - 1) {
                        code = -1;
                    } else {
                        BucketName = strBuckets[nType];
                    }
                } else {
                    code = -1;
                }

            } catch (Exception e) {
                // Exception messages are appended to errMsg, not assigned over it.
                errMsg += e.Message;
                code = -1;
            } finally {
                if (response != null) {
                    response.Close();
                }
            }
            return code;
        }

        /// <summary>
        /// Sends the method string and the resource string as the separate form fields policy_pre
        /// and policy_next, and returns the Signature response header. The DateTime header comes
        /// back through signatureTime for use as the request Date. Any exception yields "" and
        /// leaves signatureTime unchanged.
        /// </summary>
        private string get_assign(string policy_head, string policy_foot, ref string signatureTime, bool isUtf8 = false) {
            try {
                HttpWebRequest autoRequest = (HttpWebRequest)WebRequest.Create(SignatureURL);

                autoRequest.KeepAlive = false;
                autoRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg); //获取并添加cookies信息
                autoRequest.Method = "POST";
                autoRequest.ContentType = "application/x-www-form-urlencoded";
                // Each part is percent-escaped so the newlines inside it survive form encoding.
                string postData = "policy_pre=" + Uri.EscapeDataString(policy_head) + "&policy_next=" + Uri.EscapeDataString(policy_foot);
                Stream requestStream = autoRequest.GetRequestStream();
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(postData);//utf-8编码
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();


                HttpWebResponse response = (HttpWebResponse)autoRequest.GetResponse();
                Stream receiveStream = response.GetResponseStream();

                string httpResult = get_httpResult(receiveStream);
                string signature = response.Headers["Signature"];
                signatureTime = response.Headers["DateTime"];

                response.Close();
                return signature;
            } catch (Exception) {
                return "";
            }
        }

        public int get_assign(string signatureContent, ref string signatureReturn, ref string errMsg, bool useGzip = false, bool useBase64 = false) {
            // Result codes: 1 for empty input, 4 for any exception, and 0 with the reply text in
            // signatureReturn.
            if (string.IsNullOrEmpty(signatureContent)) {
                errMsg = "get_assign 批量: ErrorNullParameters";
                return 1;
            }
            int code = 0;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream sendStream = null;
            Stream recvStream = null;
            System.IO.Compression.GZipStream gzipStream = null;
            StreamReader reader = null;


            string httpResult = string.Empty;
            byte[] bytes = null;
            byte[] bytesSend = null;


            try {
                InfoLog.WriteLog("本次要签名字符串为:" + signatureContent);
                request = (HttpWebRequest)WebRequest.Create(BatchSignatureURL);
                request.Method = "POST";
                request.UserAgent = @"User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                request.Accept = "*/*";
                request.ContentType = "text/html";
                request.Proxy = null;
                // useGzip takes precedence over useBase64. Gzip sends the compressed form of
                // 'sign_json=' plus the Base64 of the UTF-8 content and declares Content-Encoding:
                // gzip. Base64 sends that same text uncompressed. Otherwise the raw UTF-8 bytes
                // are sent.
                if (useGzip) {
                    request.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }

                request.Headers.Add("Cookie", CookieInfo);

                bytes = Encoding.UTF8.GetBytes(signatureContent);
                if (useGzip) {
                    string bs64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(signatureContent));
                    bytesSend = ZipUtils.GZipCompressString2("sign_json=" + bs64);
                    InfoLog.WriteLog(string.Format("<{0}>", "sign_json=" + bs64));
                } else if (useBase64) {
                    bytesSend = Encoding.UTF8.GetBytes(string.Format("sign_json={0}", Convert.ToBase64String(bytes)));
                } else {
                    bytesSend = bytes;
                }
                request.ContentLength = bytesSend.Length;
                sendStream = request.GetRequestStream();
                sendStream.Write(bytesSend, 0, bytesSend.Length);

                sendStream.Close();

                response = request.GetResponse() as HttpWebResponse;
                recvStream = response.GetResponseStream();

                // The reply is decompressed whenever its Content-Encoding mentions gzip, however
                // the request itself was sent.
                if (response.ContentEncoding.ToLower().Contains("gzip")) {
                    gzipStream = new System.IO.Compression.GZipStream(recvStream, System.IO.Compression.CompressionMode.Decompress);
                    reader = new StreamReader(gzipStream, Encoding.GetEncoding("utf-8"));
                } else {
                    reader = new StreamReader(recvStream, Encoding.GetEncoding("utf-8"));
                }
                signatureReturn = reader.ReadToEnd();
                InfoLog.WriteLog("本次签名字符串长度为:" + signatureReturn.Length);

            } catch (WebException webEx) {
                errMsg = webEx.Message;
                code = 4; // 连接服务器时出错
            } catch (Exception ex) {
                errMsg = ex.Message;
                code = 4; // 连接服务器时出错
            } finally {
                // Cleanup runs on every path, including after an exception partway through the
                // exchange.
                if (sendStream != null) {
                    sendStream.Close();
                }
                if (response != null) {
                    response.Close();
                }
                if (reader != null) {
                    reader.Close();
                }
                if (gzipStream != null) {
                    gzipStream.Close();
                }
            }
            return code;
        }
    }




}
