/*
 * Wraps HTTP calls to a backend and the JSON parsing of its replies, reporting outcomes as int
 * codes (Success, ProcessFail, or 1 for missing input) with details passed back through ref
 * errMsg. GetOssInfo sends a GET carrying the cookie and splits the reply into a policy taken from
 * the body plus fields taken from the headers, reading the body through GetHttpResult. WebMessage
 * fetches a raw string, switching to POST when a JSON body is given and unzipping gzip replies.
 * GetIsBTeacher and GetWorkRoomsInfo turn such a string into typed objects. Every method is
 * static, keeps no state between calls and logs progress through InfoLog.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Net;
using System.IO.Compression;
using MiveTix.Entities;

 
namespace MiveTix.utils
{
    /// <summary>
    /// 处理WEB接口请求,用于处理获取后台封装的接口消息。
    /// </summary>
    public class GetWebMessageEx
    {

        /// <summary>
        /// 处理Http请求-----获取文件服务器的OSSid,OSS服务器的有效验证码，以及Bucket的名字
        /// </summary>
        /// <param name="ossInfoUrl">服务器地址</param>
        /// <param name="cookieInfo">cookie信息</param>
        /// <param name="policy">OSS服务器验证码</param>
        /// <param name="bucketName">服务器Bucket名称</param>
        /// <param name="ossAccessKeyId">服务器上传文件访问ID</param>
      /// <param name="quesParsedPath"></param>
      /// <param name="quesPngPath"></param>
      /// <param name="quesPrimitivePath"></param>
      /// <param name="resourcePath"></param>
      /// <param name="errMsg">错误信息提示</param>
        /// <returns>0 成功</returns>
        public static int GetOssInfo(string ossInfoUrl, string cookieInfo, ref string policy, ref string bucketName, ref string ossAccessKeyId, ref string quesParsedPath, ref string quesPngPath, ref string quesPrimitivePath, ref string resourcePath, ref string errMsg)
        {
            // Both the URL and the cookie are required. If either is null or empty the method
            // returns 1 at once, before any request is built, and leaves the other ref outputs
            // untouched.
            if (string.IsNullOrEmpty(ossInfoUrl) || string.IsNullOrEmpty(cookieInfo))
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }
            var result = (int)DataDownloadMessage.Success;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream resStream = null;

            try
            {
                // The do/while runs a single pass. A failure sets ProcessFail and breaks out,
                // while a full pass leaves result at Success, which ends the loop, so break works
                // as an early exit.
                do
                {
                    request = (HttpWebRequest)WebRequest.Create(ossInfoUrl);
                    request.KeepAlive = false;
                    request.Method = "GET";
                    request.Proxy = null;
                    request.Headers.Add("Cookie", cookieInfo);

                    // GetResponse throws a WebException for error status codes or network faults,
                    // so those cases reach the catch block rather than the null check below.
                    response = request.GetResponse() as HttpWebResponse;

                    if (response == null)
                    {
                        result = (int)DataDownloadMessage.ProcessFail;
                        break;
                    }

                    resStream = response.GetResponseStream();
                    if (resStream == null)
                    {
                        result = (int)DataDownloadMessage.ProcessFail;
                        break;
                    }
                    // The body text becomes the policy, while the id, bucket and four path values
                    // come from response headers; a header the server does not send comes back as
                    // null.
                    policy = GetHttpResult(resStream);
                    ossAccessKeyId = response.Headers["ID"];
                    bucketName = response.Headers["bucket"];
                   quesParsedPath = response.Headers["quesParsedPath"];
                   quesPngPath = response.Headers["quesPngPath"];
                   quesPrimitivePath = response.Headers["quesPrimitivePath"];
                   resourcePath = response.Headers["resourcePath"];
                } while (result != (int)DataDownloadMessage.Success);
            }
            catch (Exception e)
            {
                // The exception message is appended to whatever errMsg held on entry, so a caller
                // that reuses the variable sees its earlier text first.
                errMsg = errMsg + e.Message;
                result = (int)DataDownloadMessage.ProcessFail;
            }
            finally
            {
                // Cleanup runs on every path. resStream may already have been closed by
                // GetHttpResult, and closing it again has no effect.
                if (resStream != null) resStream.Close();
                if (request != null) request.Abort();
                if (response != null) response.Close();
            }
            return result;
        }

        /// <summary>
        /// Reads the whole stream as UTF-8 text in chunks of 256 characters and returns it. A null
        /// stream gives an empty string, and so does any read error after it is logged, so callers
        /// cannot tell a failure from an empty body.
        /// </summary>
        private static string GetHttpResult(Stream receiveStream)
        {
            if (null == receiveStream)
            {
                return string.Empty;
            }
            StreamReader sr = null;
            char[] read = new char[256];
            string buffer = "";
            try
            {
                Encoding encode = Encoding.GetEncoding("utf-8");
                sr = new StreamReader(receiveStream, encode);
                int n;
                while ((n = sr.Read(read, 0, 256)) > 0)
                {
                    buffer += new string(read, 0, n);
                }
            }
            catch (Exception e1)
            {
                InfoLog.WriteLog(e1.Message);
                buffer = string.Empty;
            }
            finally
            {
                // Closing the reader also closes the stream it wraps.
                if (sr != null) sr.Close();
            }
            return buffer;
        }

        /// <summary>
        /// 处理Http请求----- 获取wit_web获取Internet返回的信息，判定教师是否是备课组长。
        /// </summary>
        /// <param name="bteacherUrl"></param>
        /// <param name="teacherJson"></param>
        /// <param name="cookiemsg"></param>
        /// <param name="info"></param>
        /// <param name="errMsg"></param>
        /// <returns>VALUE: 0:operate success 1:params is null</returns>
        public static int WebMessage(string bteacherUrl, string teacherJson, string cookiemsg, ref string info, ref string errMsg)
        {
            // Only the URL is required; the cookie and the body are optional.
            if (string.IsNullOrEmpty(bteacherUrl))
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }
            // Stays 0 unless the request throws, which gives ProcessFail with errMsg set.
            var result = (int)DataDownloadMessage.Success;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(bteacherUrl);
                request.Method = "GET";
                request.Accept = "application/json, text/javascript, */*; q=0.01";
                request.ContentType = "application/json;charset=utf-8";
                request.Proxy = null;
                request.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate,sdch");
                // Timeout is in milliseconds, so the request gives up after 10 seconds.
                request.Timeout = 10000;
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
                request.KeepAlive = true;
                request.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                if (!string.IsNullOrEmpty(cookiemsg))
                {
                    request.Headers.Add("Cookie", cookiemsg);
                }
                // A non-empty teacherJson turns the GET into a POST whose body is that JSON
                // encoded as UTF-8. ContentLength is set to the byte count, not the character
                // count, so multi-byte characters are counted correctly.
                if (!string.IsNullOrEmpty(teacherJson))
                {
                    request.Method = "POST";
                    //发送json对象
                    StringBuilder builder = new StringBuilder();
                    builder.Append(teacherJson);
                    byte[] btBodys = Encoding.UTF8.GetBytes(builder.ToString());
                    request.ContentLength = btBodys.Length;
                    Stream responseStream = request.GetRequestStream();
                    responseStream.Write(btBodys, 0, btBodys.Length);
                }

                var httpWebResponse = (HttpWebResponse)request.GetResponse();
                InfoLog.WriteLog("获取服务器信息==>成功获取Internet的返回结果");

                //获取对象流  
                Stream stream = httpWebResponse.GetResponseStream();

                // The body is decompressed only when Content-Encoding contains gzip; otherwise the
                // raw stream is read as UTF-8.
                if (httpWebResponse.ContentEncoding.ToLower().Contains("gzip"))
                {
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }
                var streamReader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));

                //获取返回字符串
                info = streamReader.ReadToEnd();

                InfoLog.WriteLog("获取服务器信息==>读取服务器返回信息成功");

                streamReader.Close();
                stream.Close();
            }
            catch (Exception e)
            {
                // Any failure, including timeouts and error status codes thrown by GetResponse, is
                // logged and reported as ProcessFail with the message in errMsg.
                InfoLog.WriteLog("获取服务器信息错误==>" + e.Message);
                errMsg = "获取服务器信息错误:" + e.Message;
                result = (int)DataDownloadMessage.ProcessFail;
            }
            return result;
        }


        /// <summary>
        /// 处理Http返回结果集--获取判定教师是否是备课组长的函数
        /// </summary>
        /// <param name="json"></param>
        /// <param name="bteacher"></param>
        /// <param name="errMsg"></param>
        /// <returns>0 成功  1参数为null 4处理失败</returns>
        public static int GetIsBTeacher(string json, ref BTeacher bteacher, ref string errMsg)
        {
            // An empty json returns 1 without setting errMsg or bteacher.
            if (string.IsNullOrEmpty(json))
            {
                return 1;
            }
            var resultMessage = (int)DataDownloadMessage.Success;
            var ms = new MemoryStream();
            var js = new DataContractJsonSerializer(typeof(BTeacher));
            var sw = new StreamWriter(ms);
            try
            {
                InfoLog.WriteLog("获取服务器信息==>获取签名信息开始");
                // The JSON text is written into the MemoryStream, flushed so the buffered
                // characters reach it, and rewound to position 0 so that ReadObject reads from the
                // start. Without the Flush or the rewind the serializer would find no data.
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                var obj = js.ReadObject(ms);
                bteacher = (BTeacher)obj;
                InfoLog.WriteLog("获取服务器信息==>获取签名信息成功");
            }
            catch (Exception e)
            {
                // Malformed JSON, or JSON whose shape does not match, lands here: the output is
                // set to null and errMsg carries the serializer's message.
                errMsg = e.Message;
                bteacher = null;
                InfoLog.WriteLog("获取服务器信息：签名信息==>" + e.Message);
                resultMessage = (int)DataDownloadMessage.ProcessFail;
            }
            return resultMessage;
        }


        /// <summary>
        /// 处理返回备课室的相关信息
        /// </summary>
        /// <param name="json"></param>
        /// <param name="workRoomsInfo"></param>
        /// <param name="errMsg"></param>
        /// <returns>0 成功  1参数为null 4处理失败</returns>
        public static int GetWorkRoomsInfo(string json, ref WorkRoomsInfo workRoomsInfo, ref string errMsg)
        {
            // Follows the same steps as GetIsBTeacher, with WorkRoomsInfo as the target type; an
            // empty json returns 1 and leaves both ref outputs unchanged.
            if (string.IsNullOrEmpty(json))
            {
                return 1;
            }

            var resultMessage = (int)DataDownloadMessage.Success;
            var ms = new MemoryStream();
            var js = new DataContractJsonSerializer(typeof(WorkRoomsInfo));
            var sw = new StreamWriter(ms);

            try
            {
                InfoLog.WriteLog("获取服务器信息==>获取签名信息开始");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                var obj = js.ReadObject(ms);
                workRoomsInfo = (WorkRoomsInfo)obj;
                InfoLog.WriteLog("获取服务器信息==>获取签名信息成功");
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                workRoomsInfo = null;
                InfoLog.WriteLog("获取服务器信息：签名信息==>" + e.Message);
                resultMessage = (int)DataDownloadMessage.ProcessFail;
            }
            return resultMessage;
        }

    }
}
