// Stand-in for MSXML2.ServerXMLHTTP (the msxml COM HTTP client): synchronous requests on HttpWebRequest (not the real library).
using System;
using System.Net;

namespace MSXML2
{
    public class ServerXMLHTTP
    {
        private string _method, _url;
        private int _connectTimeout = 60000, _receiveTimeout = 30000;

        public int status { get; private set; }

        // Only synchronous use is supported, as the add-in calls it (varAsync false).
        public void open(string bstrMethod, string bstrUrl, object varAsync = null, object bstrUser = null, object bstrPassword = null)
        {
            _method = bstrMethod;
            _url = bstrUrl;
            status = 0;
        }

        // Times in milliseconds; resolve and send have no separate setting on HttpWebRequest.
        public void setTimeouts(int resolveTimeout, int connectTimeout, int sendTimeout, int receiveTimeout)
        {
            _connectTimeout = resolveTimeout + connectTimeout;
            _receiveTimeout = Math.Max(sendTimeout, receiveTimeout);
        }

        // The add-in sends no body.
        public void send(object varBody = null)
        {
            if (_url == null) throw new InvalidOperationException("open must be called before send");
            var request = (HttpWebRequest)WebRequest.Create(_url);
            request.Method = _method;
            request.Timeout = _connectTimeout;
            request.ReadWriteTimeout = _receiveTimeout;
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response is HttpWebResponse) { response = (HttpWebResponse)e.Response; }
            using (response) status = (int)response.StatusCode;
        }
    }
}
