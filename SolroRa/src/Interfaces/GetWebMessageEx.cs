/*
 * Talks to the web service through HttpWebRequest and parses its JSON replies. GetOssInfo fetches
 * an upload policy: it reads the body through GetHttpResult and takes the bucket, key id and paths
 * from response headers. WebMessage sends a GET, or a POST when a JSON body is given, and returns
 * the reply as text. GetIsBTeacher and GetWorkRoomsInfo turn such text into objects with
 * DataContractJsonSerializer. Failures come back as CHECK_STATE codes rather than exceptions,
 * mostly with the reason in errMsg.
 */
using System;
using System.Net;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Json;
using SolroRa.Entities;
using SolroRa.Model;
using System.Net.Security;
using System.IO.Compression;
using System.Text;
using SolroRa.Utillity;

namespace SolroRa.Interfaces
{
    /// <summary>
    /// 请求WEB服务通讯方法（新）
    /// </summary>
    public class GetWebMessageEx
    {
        /// <summary>
        /// 获取OSS信息
        /// </summary>
        public static int GetOssInfo(string ossInfoUrl, string cookieInfo,
            ref string policy, ref string bucketName, ref string ossAccessKeyId,
            ref string quesParsedPath, ref string quesPngPath, ref string quesPrimitivePath,
            ref string resourcePath, ref string errMsg)
        {
            // Both the URL and the cookie are required; without either, no request is made.
            if (string.IsNullOrEmpty(ossInfoUrl) || string.IsNullOrEmpty(cookieInfo))
            {
                errMsg = "ErrorNullParameters";
                return (int)CHECK_STATE.CHECK_ERROR;
            }

            int result = (int)CHECK_STATE.REQUEST_SUCCESS;
            HttpWebResponse httpwebresponse = null;
            Stream receiveStream = null;
            HttpWebRequest request = null;

            try
            {
                // Each failure inside the loop leaves it with break, so the header reads are
                // skipped when the response or its stream is null.
                do
                {
                    //执行创建HttpWebRequest任务
                    request = WebRequest.Create(ossInfoUrl) as HttpWebRequest;
                    InfoLog.write(ossInfoUrl);
                    //防止https出错
                    if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                    {
                        request.ProtocolVersion = HttpVersion.Version10;
                    }
                    request.KeepAlive = false;
                    request.Method = "GET";
                    request.Proxy = null;
                    request.Headers.Add("Cookie", cookieInfo);

                    // GetResponse throws a WebException for error status codes, and the catch
                    // turns that into UNKOW_ERROR. The null check covers a response that is not an
                    // HttpWebResponse.
                    httpwebresponse = request.GetResponse() as HttpWebResponse;
                    if (httpwebresponse == null)
                    {
                        result = (int)CHECK_STATE.UNKOW_ERROR;
                        break;
                    }

                    receiveStream = httpwebresponse.GetResponseStream();
                    if (receiveStream == null)
                    {
                        result = (int)CHECK_STATE.UNKOW_ERROR;
                        break;
                    }
                    policy = GetHttpResult(receiveStream);
                    InfoLog.write("获取OSS上传策略完成");

                    // The key id, bucket and paths come from response headers, not the body; a
                    // missing header leaves its output null.
                    ossAccessKeyId = httpwebresponse.Headers["ID"];
                    bucketName = httpwebresponse.Headers["bucket"];
                    quesParsedPath = httpwebresponse.Headers["quesParsedPath"];
                    quesPngPath = httpwebresponse.Headers["quesPngPath"];
                    quesPrimitivePath = httpwebresponse.Headers["quesPrimitivePath"];
                    resourcePath = httpwebresponse.Headers["resourcePath"];

                } while (result != 0 && result != 0);

            }
            catch (Exception e)
            {
                // The message is appended, so any text the caller already put in errMsg is kept.
                errMsg += e.Message;
                result = (int)CHECK_STATE.UNKOW_ERROR;
            }
            finally
            {
                // Runs on every path, including the early breaks and exceptions.
                if (receiveStream != null)
                {
                    receiveStream.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
                if (httpwebresponse != null)
                {
                    httpwebresponse.Close();
                }
            }
            return result;
        }

        private static string GetHttpResult(Stream receiveStream)
        {
            if (receiveStream == null)
            {
                return string.Empty;
            }

            StreamReader file = null;
            // Reads the body 256 characters at a time as UTF-8. On a read error the partial text
            // is dropped and an empty string is returned. Closing the reader also closes the
            // response stream.
            char[] charbuffer = new char[256];
            String result = "";

            try
            {
                Encoding getDefaultEncoding = Encoding.GetEncoding(System.Text.Encoding.UTF8.BodyName);
                file = new StreamReader(receiveStream, getDefaultEncoding);
                int readSize = 256;
                while ((readSize = file.Read(charbuffer, 0, 256)) > 0)
                {
                    result += new string(charbuffer, 0, readSize);
                }

            }
            catch (Exception e)
            {
                InfoLog.write(e.Message);
                result = string.Empty;
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 从服务器中获取Json
        /// </summary>
        /// <param name="bteacherUrl">请求的Url</param>
        /// <param name="teacherJson">请求的Json字符串</param>
        /// <param name="info">返回的String结果</param>
        /// <param name="errMsg">请求中的错误提示信息</param>
        /// <returns>错误提示代码：0表示无错误</returns>
        public static int WebMessage(string bteacherUrl, string teacherJson, string cookiemsg, ref string info, ref string errMsg)
        {
            if (string.IsNullOrEmpty(bteacherUrl))
            {
                errMsg = "ErrorNullParameters";
                return (int)CHECK_STATE.CHECK_ERROR;
            }

            // The result is changed only when the request fails, and errMsg then holds the reason.
            int result = (int)CHECK_STATE.REQUEST_SUCCESS;

            try
            {
                HttpWebRequest request = WebRequest.Create(bteacherUrl) as HttpWebRequest;

                #region WebRequest中设置一些参数
                //防止https出错
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                request.Method = "GET";
                request.Accept = "application/json, text/javascript, */*; q=0.01";
                request.ContentType = "application/json;charset=utf-8";
                request.Proxy = null;
                request.Headers.Add(System.Net.HttpRequestHeader.AcceptEncoding, "gzip,deflate,sdch");
                // The timeout is given in milliseconds: ten seconds to get the response.
                request.Timeout = 10000;
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
                request.KeepAlive = true;
                request.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                if (!string.IsNullOrEmpty(cookiemsg))
                {
                    request.Headers.Add("Cookie", cookiemsg);
                }
                #endregion

                // A non-empty teacherJson turns the request into a POST with the JSON as a UTF-8
                // body. ContentLength counts bytes and is set before the request stream is opened,
                // as HttpWebRequest requires: "{}" gives 2, and each Chinese character adds 3.
                if (!string.IsNullOrEmpty(teacherJson)) //如果是POST
                {
                    request.Method = "POST";
                    StringBuilder paramJson = new StringBuilder();
                    paramJson.Append(teacherJson);
                    byte[] byteData = Encoding.UTF8.GetBytes(paramJson.ToString());
                    request.ContentLength = byteData.Length;
                    Stream reqStream = request.GetRequestStream();
                    reqStream.Write(byteData, 0, byteData.Length);
                }

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                InfoLog.write("获取服务器信息==>成功获取Internet的返回结果");

                Stream instream = response.GetResponseStream();
                // Only a gzip Content-Encoding is decompressed; any other body is read as
                // received.
                if (response.ContentEncoding.ToLower().Contains("gzip"))//解压  
                {
                    instream = new GZipStream(instream, CompressionMode.Decompress);
                }

                StreamReader sr = new StreamReader(instream, Encoding.GetEncoding("utf-8"));
                // info is assigned only after the whole body is read, so on failure the caller's
                // value stays as it was.
                info = sr.ReadToEnd();
                InfoLog.write("获取服务器信息==>读取服务器返回信息成功");

                sr.Close();
                instream.Close();

            }
            catch (Exception e)
            {
                InfoLog.write("获取服务器信息错误==>" + e.Message);
                errMsg = "获取服务器信息错误:" + e.Message;
                result = (int)CHECK_STATE.UNKOW_ERROR;
            }

            return result;
        }

        /// <summary>
        /// 获取用户安装证书信息
        /// </summary>
        /// <param name="json"></param>
        /// <param name="bteacher"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int GetIsBTeacher(string json, ref BTeacher bteacher, ref string errMsg)
        {
            // Empty input returns CHECK_ERROR without touching bteacher or errMsg.
            if (string.IsNullOrEmpty(json))
            {
                return (int)CHECK_STATE.CHECK_ERROR;
            }

            int result = (int)CHECK_STATE.REQUEST_SUCCESS;
            // The text is written with StreamWriter's default UTF-8 encoding and the stream is
            // rewound to 0, because ReadObject parses from the current position.
            MemoryStream stream1 = new MemoryStream();
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(BTeacher));
            StreamWriter writer = new StreamWriter(stream1);
            try
            {
                InfoLog.write("获取服务器信息==>获取签名信息开始");
                writer.Write(json);
                writer.Flush();
                stream1.Position = 0;
                object obj = ser.ReadObject(stream1);
                bteacher = ((BTeacher)obj);
                InfoLog.write("获取服务器信息==>获取签名信息成功");
            }
            catch (Exception getIsBTeacher)
            {
                // On a parse failure bteacher becomes null and errMsg is replaced, so callers can
                // test either one.
                errMsg = getIsBTeacher.Message;
                bteacher = null;
                InfoLog.write("获取服务器信息：签名信息==>" + getIsBTeacher.Message);
                result = (int)CHECK_STATE.REQUEST_FAILURE;
            }
            return result;
        }

        /// <summary>
        /// 获取新版在线会议室
        /// </summary>
        public static int GetWorkRoomsInfo(string json, ref WorkRoomsInfo workRoomsInfo, ref string errMsg)
        {
            // Follows the same steps and failure rules as GetIsBTeacher, but for WorkRoomsInfo,
            // and writes the same log text.
            if (string.IsNullOrEmpty(json))
            {
                return (int)CHECK_STATE.CHECK_ERROR;
            }

            int result = (int)CHECK_STATE.REQUEST_SUCCESS;
            MemoryStream stream1 = new MemoryStream();
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(WorkRoomsInfo));
            StreamWriter writer = new StreamWriter(stream1);
            try
            {
                InfoLog.write("获取服务器信息==>获取签名信息开始");
                writer.Write(json);
                writer.Flush();
                stream1.Position = 0;
                object obj = ser.ReadObject(stream1);
                workRoomsInfo = ((WorkRoomsInfo)obj);
                InfoLog.write("获取服务器信息==>获取签名信息成功");
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                workRoomsInfo = null;
                InfoLog.write("获取服务器信息：签名信息==>" + ex.Message);
                result = (int)CHECK_STATE.REQUEST_FAILURE;
            }
            return result;
        }
    }
}
