// Stand-in for MSXML2.ServerXMLHTTP (the msxml COM HTTP client): synchronous requests on HttpWebRequest (not the real library).
using System;
using System.IO;
using System.Net;
using System.Text;

namespace MSXML2
{
    public class ServerXMLHTTP
    {
        private string _method, _url, _user, _password;
        private int _connectTimeout = 60000, _receiveTimeout = 30000;

        public int status { get; private set; }
        public string responseText { get; private set; } = "";

        // Only synchronous use is supported, as the add-in calls it (varAsync false).
        public void open(string bstrMethod, string bstrUrl, object varAsync = null, object bstrUser = null, object bstrPassword = null)
        {
            _method = bstrMethod;
            _url = bstrUrl;
            _user = bstrUser as string;
            _password = bstrPassword as string;
            status = 0;
            responseText = "";
        }

        // Times in milliseconds; resolve and send have no separate setting on HttpWebRequest.
        public void setTimeouts(int resolveTimeout, int connectTimeout, int sendTimeout, int receiveTimeout)
        {
            _connectTimeout = resolveTimeout + connectTimeout;
            _receiveTimeout = Math.Max(sendTimeout, receiveTimeout);
        }

        public void send(object varBody = null)
        {
            if (_url == null) throw new InvalidOperationException("open must be called before send");
            var request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = _method;
            request.Timeout = _connectTimeout;
            request.ReadWriteTimeout = _receiveTimeout;
            if (_user != null) request.Credentials = new NetworkCredential(_user, _password);
            byte[] body = varBody as byte[] ?? (varBody is string ? Encoding.UTF8.GetBytes((string)varBody) : null);
            if (body != null)
            {
                request.ContentLength = body.Length;
                using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response is HttpWebResponse) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                status = (int)response.StatusCode;
                responseText = reader.ReadToEnd();
            }
        }
    }
}
