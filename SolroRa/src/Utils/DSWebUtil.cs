using System;
using System.IO;
using System.Net;
using System.Text;

namespace SolroRa.Utils
{
    // Reply of an asynchronous request: the first bufferRead bytes of buffer.
    public class StateObject
    {
        public HttpWebRequest request;
        public byte[] buffer;
        public int bufferRead;
    }

    public class DSWebUtil
    {
        // 0 on success with the reply text in content (GetWebMessage.WebMessageEx without gzip).
        public static int WebMessageEx(string url, string cookie, ref string content, ref string err, string method = "GET",
            string body = "", int timeout = 10000, string encoding = "utf-8", string paramName = "")
        {
            return Interface.GetWebMessage.WebMessageEx(url, cookie, ref content, ref err, method, body, false, timeout, encoding, paramName);
        }

        // Sends the request and returns at once; callback runs when the whole reply is read, with a
        // StateObject as AsyncState.
        public static int AsyncWebMessageEx(string url, string cookie, ref string content, ref string err, AsyncCallback callback,
            string method = "GET", string body = "", int timeout = 10000, string encoding = "utf-8", string paramName = "")
        {
            try
            {
                StateObject so = new StateObject { request = NewRequest(url, cookie, method, body, timeout, encoding, paramName) };
                so.request.BeginGetResponse(ar =>
                {
                    try
                    {
                        using (WebResponse resp = so.request.EndGetResponse(ar))
                        using (MemoryStream ms = new MemoryStream())
                        {
                            resp.GetResponseStream().CopyTo(ms);
                            so.buffer = ms.ToArray();
                            so.bufferRead = so.buffer.Length;
                        }
                    }
                    catch (Exception ex)
                    {
                        Utillity.InfoLog.write("异步请求失败 " + url + ": " + ex.Message, true);
                        so.buffer = new byte[0];
                    }
                    callback(ar);
                }, so);
                return 0;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return 1;
            }
        }

        private static HttpWebRequest NewRequest(string url, string cookie, string method, string body, int timeout, string encoding, string paramName)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = method;
            req.Timeout = timeout;
            req.Proxy = null;
            if (!string.IsNullOrEmpty(cookie)) req.Headers.Add("Cookie", cookie);
            if (method.Equals("POST", StringComparison.OrdinalIgnoreCase))
            {
                byte[] data = Encoding.GetEncoding(encoding).GetBytes(string.IsNullOrEmpty(paramName) ? body : paramName + "=" + body);
                req.ContentType = "application/x-www-form-urlencoded";
                using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            return req;
        }
    }
}
