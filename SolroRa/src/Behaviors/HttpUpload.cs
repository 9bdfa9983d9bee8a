/*
 * Uploads by three routes and reports the outcome as an int, where 0 means success and other
 * values come from UploadStatus. The first Upload posts extraInfos as a UTF-8 form body to a URL
 * and returns the response text through result. The second checks its arguments and hands the file
 * transfer to an existing PelleRiaSDK. The third builds that SDK from a host and base URL, calls
 * the second, and turns any nonzero code into Error. The SDK-based overloads append error text to
 * errMsg rather than replacing it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace SolroRa.Behaviors
{
    public class HttpUpload : UploadBehavior
    {
        /// <summary>
        ///     Http上传
        /// </summary>
        public override int Upload(string url, string filePath, ref string errorMessage, ref string result,
            string extraInfos = "", bool useCookie = false, string cookie = "")
        {
            //任何时候都需要一个extraInfos
            if (string.IsNullOrEmpty(extraInfos))
            {
                // A null or empty extraInfos returns Error before any request is made, because it
                // is the entire request body; errorMessage and result stay unchanged.
                return (int) UploadStatus.Error;
            }

            // Stays 0 (success) unless one of the catch blocks below changes it.
            var ret = 0;
            FileStream fileStream = null;
            HttpWebResponse response = null;
            Stream requestStream = null;
            Stream responseStream = null;
            try
            {
                //从目标URl创建HTTPWebRequest对象
                var request = (HttpWebRequest)WebRequest.Create(url);

                //HTTP请求协议
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // When RibbonMain.protocol starts with "https" in any letter case, the request
                    // is sent as HTTP/1.0.
                    request.ProtocolVersion = HttpVersion.Version10;
                }

                //外部没有设置代理的话。需要响应的这里设置为null  不然从浏览器获取的代理设置不正确可能造成上传下载失败
                request.Proxy = null;
                request.Method = "POST";
                // The declared charset matches the UTF-8 encoding used for the body below.
                request.ContentType = string.Format("application/x-www-form-urlencoded; charset=UTF-8");
                if (useCookie && (!string.IsNullOrEmpty(cookie)))
                {
                    // The Cookie header is added only when useCookie is true and cookie is
                    // non-empty; either condition alone has no effect.
                    request.Headers.Add("Cookie", cookie);
                }

                // 提交请求数据
                requestStream = request.GetRequestStream();
                // The body has to be written before GetResponse, which sends the request and waits
                // for the reply.
                var additionEndType = Encoding.UTF8.GetBytes(extraInfos);
                requestStream.Write(additionEndType, 0, additionEndType.Length);

                //获取响应
                response = (HttpWebResponse) request.GetResponse();

                responseStream = response.GetResponseStream();
                var reader = new StreamReader(responseStream);
                // result is set only when a response is read; if an exception is thrown, it keeps
                // the value the caller passed in.
                result = reader.ReadToEnd();

            }
            catch (WebException e)
            {
                //只有等于304的时候是因为文件没有被修改
                if (e.Message.IndexOf("远程服务器返回错误: (304) 未修改", StringComparison.Ordinal) == -1)
                {
                    // A WebException whose message contains the localized 304 Not Modified text
                    // leaves ret at 0, so that case counts as success with result unchanged; every
                    // other web error returns Error.
                    ret = (int) UploadStatus.Error;
                }
            }
            catch (Exception)
            {
                ret = (int) UploadStatus.Error;
            }
            finally
            {
                //保证清理工作都执行
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (requestStream != null)
                {
                    // The request stream is flushed before it is closed.
                    requestStream.Flush();
                    requestStream.Close();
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
            return ret;
        }

        public override int Upload(Interfaces.PelleRiaSDK pelleRiaSdk, string sourceObject, string targetObject,
            ref string errMsg)
        {
            //先作合理性验证 
            if ((pelleRiaSdk == null) || string.IsNullOrEmpty(sourceObject) ||
                string.IsNullOrEmpty(targetObject))
            {
                // errMsg is appended to, so text from earlier calls stays in front of this
                // message.
                errMsg += "ErrorNullParameters";
                return (int) UploadStatus.ErrorNullParameters;
            }

            if (!pelleRiaSdk.SuccGetInfo)
            {
                // An SDK whose SuccGetInfo is false is rejected with AliSdkWrongInfo, and no
                // transfer is attempted.
                errMsg += "AliyunSdk Wrong Info";
                return (int) UploadStatus.AliSdkWrongInfo;
            }

            var ret = 0;
            try
            {
                // Passes null for the progress view and empty strings for the last two arguments.
                // A false return maps to ErrorNormalUpload, while an exception maps to Error with
                // its message appended.
                var succ = pelleRiaSdk.uploadFile(sourceObject, targetObject, (Views.CloudUpLoad) null, ref errMsg, "", "");
                if (!succ)
                {
                    ret = (int) UploadStatus.ErrorNormalUpload;
                }
            }
            catch (Exception e)
            {
                errMsg += e.Message;
                ret = (int) UploadStatus.Error;
            }

            return ret;
        }

        public override int Upload(string host, string baseUrl, string sourceObject, string targetObject,
            ref string errMsg, ref string result)
        {
            //先作合理性验证
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(baseUrl) ||
                string.IsNullOrEmpty(sourceObject) || string.IsNullOrEmpty(targetObject))
            {
                errMsg += "ErrorNullParameters";
                return (int) UploadStatus.ErrorNullParameters;
            }

            var ret = 0;
            Interfaces.PelleRiaSDK pelleRiaSdk = null;
            try
            {
                pelleRiaSdk = new Interfaces.PelleRiaSDK(host, baseUrl);
                if (pelleRiaSdk.SuccGetInfo)
                {
                    // The detailed code is lost here. For example, ErrorNormalUpload from the SDK
                    // overload becomes Error, though errMsg keeps any text that overload added.
                    if (Upload(pelleRiaSdk, sourceObject, targetObject, ref errMsg) != 0)
                    {
                        ret = (int) UploadStatus.Error;
                    }
                }
                else
                {
                    // If the newly built SDK reports SuccGetInfo false, Error is returned without
                    // adding anything to errMsg.
                    ret = (int) UploadStatus.Error;
                }
            }
            catch (Exception e)
            {
                errMsg += e.Message;
                ret = (int) UploadStatus.Error;
            }

            return ret;
        }
    }
}
