/*
 * Static helpers that exchange data with the server over HttpWebRequest and turn JSON replies into
 * entity objects. GetOssInfo sends a cookie-bearing GET and returns the body as the policy, plus
 * storage paths read from response headers. WebMessage sends a GET, or a POST when JSON is
 * supplied, and unpacks gzip replies. GetIsBTeacher and GetWorkRoomsInfo deserialize JSON strings
 * with DataContractJsonSerializer. Results travel back through ref parameters, and each method
 * returns 0 on success, 1 when a required argument is empty and 4 on a failed request or parse.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.IO.Compression;
namespace AlvaVo.Interfaces
{
    /// <summary>
    ///从服务器得到信息
    /// </summary>
    public class GetWebMessageEx
    {

        /// <summary>
        /// 得到OSS信息
        /// </summary>
        public static int GetOssInfo(string ossInfoUrl, string cookieInfo, ref string policy, ref string bucketName, ref string ossAccessKeyId, ref string quesParsedPath, ref string quesPngPath, ref string quesPrimitivePath, ref string resourcePath, ref string errMsg)
        {

            // Both the URL and the cookie are required; returning 1 here leaves every other ref
            // output untouched.
            if (string.IsNullOrEmpty(ossInfoUrl) || string.IsNullOrEmpty(cookieInfo))
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }
            int retValue = 0;
            HttpWebRequest myRequest = null;
            HttpWebResponse webResponse = null;
            Stream stm = null;
            try
            {
                // The loop body runs once, because the condition is only reached with retValue
                // still 0; the do/while exists so that break can leave early with code 4.
                do
                {
                    myRequest = (HttpWebRequest)WebRequest.Create(ossInfoUrl);
                    AlvaVo.Utillity.InfoLog.write(ossInfoUrl, true);
                    // The https decision comes from RibbonMain.protocol, not from the URL itself.
                    // Assigning ServicePointManager's callback replaces it for the whole process,
                    // so later requests are validated by RibbonMain.CheckValidationResult too.
                    if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                    {
                        System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                        myRequest.ProtocolVersion = HttpVersion.Version10;
                    }
                    myRequest.KeepAlive = false;
                    myRequest.Method = "GET";
                    myRequest.Proxy = null;
                    myRequest.Headers.Add("Cookie", cookieInfo);
                    // HTTP error statuses make GetResponse throw a WebException, which the catch
                    // turns into code 4; the null check only covers a non-HTTP response.
                    webResponse = myRequest.GetResponse() as HttpWebResponse;
                    if (webResponse == null)
                    {
                        retValue = 4;
                        break;
                    }
                    stm = webResponse.GetResponseStream();
                    if (stm == null)
                    {
                        retValue = 4;
                        break;
                    }
                    // The whole body becomes the policy. GetHttpResult returns an empty string on
                    // a read error, so policy can be empty while the method still returns 0.
                    policy = GetHttpResult(stm);
                    AlvaVo.Utillity.InfoLog.write(policy, true);
                    // The header indexer yields null when a header is absent, so any of these
                    // outputs can be null on success.
                    ossAccessKeyId = webResponse.Headers["ID"];//标识(有效的访问ID)
                    bucketName = webResponse.Headers["bucket"];//OSS领域
                    quesParsedPath = webResponse.Headers["quesParsedPath"];//题目转换后存储路径
                    quesPngPath = webResponse.Headers["quesPngPath"];//题目图片存储路径
                    quesPrimitivePath = webResponse.Headers["quesPrimitivePath"];//题目原始存储路径
                    resourcePath = webResponse.Headers["resourcePath"];//资源存储路径
                } while (retValue != 0 && retValue != 0);
            }
            catch (Exception e)
            {
                // The exception text is appended to whatever errMsg already held rather than
                // replacing it.
                errMsg = errMsg + e.Message;
                retValue = 4;
            }
            finally
            {
                // Cleanup runs on success and failure alike; each object is released only if it
                // was created before any exception.
                if (stm != null)
                    stm.Close();
                if (myRequest != null)
                    myRequest.Abort();
                if (webResponse != null)
                    webResponse.Close();
            }
            return retValue;
        }


        /// <summary>
        /// 得到Http值
        /// </summary>
        private static string GetHttpResult(Stream receiveStream)
        {
            //参数验证
            if (receiveStream == null)
            {
                return String.Empty;
            }
            StreamReader streamReader = null;
            // The body is read in chunks of up to 256 characters, decoded as UTF-8, until Read
            // returns 0.
            Char[] read = new Char[256];
            string htmlCode = "";
            try
            {
                Encoding receiveEncoding = Encoding.GetEncoding("utf-8");
                streamReader = new StreamReader(receiveStream, receiveEncoding);
                int charCount = streamReader.Read(read, 0, 256);
                while (charCount > 0)
                {
                    htmlCode += new String(read, 0, charCount);
                    charCount = streamReader.Read(read, 0, 256);
                }
            }
            catch (Exception e)
            {
                AlvaVo.Utillity.InfoLog.write(e.Message, true);
                // Read errors are logged and swallowed, so callers cannot tell a failed read from
                // an empty body.
                htmlCode = String.Empty;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
            return htmlCode;
        }

        /// <summary>
        /// web通信
        /// </summary>
        public static int WebMessage(string bteacherUrl, string teacherJson, string cookiemsg, ref string info, ref string errMsg)
        {
            // Only the URL is required; the cookie and JSON body are optional.
            if (string.IsNullOrEmpty(bteacherUrl))
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }
            int retValue = 0;
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(bteacherUrl);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    myRequest.ProtocolVersion = HttpVersion.Version10;
                }
                myRequest.Method = "GET";
                myRequest.Accept = "application/json, text/javascript, */*; q=0.01";
                myRequest.ContentType = "application/json;charset=utf-8";
                myRequest.Proxy = null;
                myRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate,sdch"); ;
                // The 10000 ms timeout covers both GetRequestStream and GetResponse.
                myRequest.Timeout = 10000;
                myRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
                myRequest.KeepAlive = true;
                myRequest.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                if (!string.IsNullOrEmpty(cookiemsg))
                {
                    myRequest.Headers.Add("Cookie", cookiemsg);
                }
                // A non-empty JSON string switches the method to POST. ContentLength is set from
                // the UTF-8 byte count before GetRequestStream is called; for example, {"a":1}
                // gives 7 bytes.
                if (!string.IsNullOrEmpty(teacherJson))
                {
                    myRequest.Method = "POST";
                    StringBuilder builder = new StringBuilder();
                    builder.Append(teacherJson);
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
                    myRequest.ContentLength = data.Length;
                    Stream stream = myRequest.GetRequestStream();
                    stream.Write(data, 0, data.Length);//写入参数
                }
                HttpWebResponse response = (HttpWebResponse)myRequest.GetResponse();
                AlvaVo.Utillity.InfoLog.write("获取服务器信息==>成功获取Internet的返回结果", true);
                Stream myResponseStream = response.GetResponseStream();
                // Only a Content-Encoding containing gzip is unpacked; any other encoding is read
                // as is.
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    //解压必要的压缩服务器返回值
                    myResponseStream = new GZipStream(myResponseStream, CompressionMode.Decompress);
                }
                StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
                // info is assigned only on success; when an exception occurs it keeps its previous
                // value and errMsg is overwritten.
                info = myStreamReader.ReadToEnd();
                AlvaVo.Utillity.InfoLog.write("获取服务器信息==>读取服务器返回信息成功", true);
                myStreamReader.Close();
                myResponseStream.Close();
            }
            catch (Exception e)
            {
                AlvaVo.Utillity.InfoLog.write("获取服务器信息错误==>" + e.Message, true);
                errMsg = "获取服务器信息错误:" + e.Message;
                retValue = 4;
            }
            return retValue;
        }


        /// <summary>
        /// 获取签名传递的参数
        /// </summary>
        public static int GetIsBTeacher(string json, ref AlvaVo.Entities.BTeacher bteacher, ref string errMsg)
        {
            // An empty string returns 1 without setting errMsg or bteacher.
            if (string.IsNullOrEmpty(json))
                return 1;
            int retVal = 0;
            // The JSON string is written into a MemoryStream through a StreamWriter, because
            // ReadObject needs a stream, not a string.
            MemoryStream mStream = new MemoryStream();
            System.Runtime.Serialization.Json.DataContractJsonSerializer formatter = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(AlvaVo.Entities.BTeacher));
            StreamWriter sw = new StreamWriter(mStream);
            try
            {
                AlvaVo.Utillity.InfoLog.write("获取服务器信息==>获取签名信息开始", true);
                sw.Write(json);
                sw.Flush();
                // The stream must be rewound after the write; otherwise the serializer would start
                // reading at the end and fail.
                mStream.Position = 0;
                object result = formatter.ReadObject(mStream);
                bteacher = (AlvaVo.Entities.BTeacher)result;
                AlvaVo.Utillity.InfoLog.write("获取服务器信息==>获取签名信息成功", true);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                // On any parse or cast failure the output is reset to null and the exception text
                // replaces errMsg.
                bteacher = null;
                AlvaVo.Utillity.InfoLog.write("获取服务器信息：签名信息==>" + ex.Message, true);
                retVal = 4;
            }
            return retVal;
        }


        /// <summary>
        /// 把字符串解析为WorkRoomsInfo
        /// </summary>
        public static int GetWorkRoomsInfo(string json, ref AlvaVo.Entities.WorkRoomsInfo workRoomsInfo, ref string errMsg)
        {
            // Same pattern as GetIsBTeacher: an empty string returns 1 and leaves workRoomsInfo
            // and errMsg unchanged.
            if (string.IsNullOrEmpty(json))
                return 1;
            int retVal = 0;
            MemoryStream mStream = new MemoryStream();
            System.Runtime.Serialization.Json.DataContractJsonSerializer formatter = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(AlvaVo.Entities.WorkRoomsInfo));
            StreamWriter sw = new StreamWriter(mStream);
            try
            {
                // The log text is identical to GetIsBTeacher's, so log lines alone do not show
                // which of the two parses ran.
                AlvaVo.Utillity.InfoLog.write("获取服务器信息==>获取签名信息开始", true);
                sw.Write(json);
                sw.Flush();
                // Rewinding to position 0 lets ReadObject see the JSON just flushed into the
                // stream.
                mStream.Position = 0;
                object result = formatter.ReadObject(mStream);
                workRoomsInfo = (AlvaVo.Entities.WorkRoomsInfo)result;
                AlvaVo.Utillity.InfoLog.write("获取服务器信息==>获取签名信息成功", true);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                // A failed parse nulls the output, so callers should check for a return of 4
                // before using workRoomsInfo.
                workRoomsInfo = null;
                AlvaVo.Utillity.InfoLog.write("获取服务器信息：签名信息==>" + ex.Message, true);
                retVal = 4;
            }
            return retVal;
        }
    }
}
