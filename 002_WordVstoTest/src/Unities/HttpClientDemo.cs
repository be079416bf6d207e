using System;
using System.IO;
using System.Net;
using System.Text;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 请求结果: the status code and body of the reply; a request that got no reply has status 0,
    /// an empty body and the error that stopped it.
    /// </summary>
    public class HttpResponseStatus
    {
        public int StatusCode { get; set; }
        public byte[] ResponseBytes { get; set; } = new byte[0];
        public Exception Error { get; set; }
    }

    /// <summary>
    /// Small HTTP client built step by step: address and timeout, method, body, then Send.
    /// </summary>
    public class HttpClientDemo
    {
        private string _url;
        private int _timeout = 100000;
        private string _method = "GET";
        private byte[] _body;

        public HttpResponseStatus HttpStatus { get; private set; } = new HttpResponseStatus();

        public static HttpClientDemo CreatePrivateClient()
        {
            return new HttpClientDemo();
        }

        /// <summary>
        /// 设置请求地址及超时(毫秒)
        /// </summary>
        public HttpClientDemo SetInfo(string url, int timeout)
        {
            _url = url;
            _timeout = timeout;
            return this;
        }

        public HttpClientDemo CreateRequest(string method)
        {
            _method = method;
            return this;
        }

        /// <summary>
        /// 设置JSON请求体(UTF-8)
        /// </summary>
        public HttpClientDemo SetBody(string body)
        {
            _body = body == null ? null : Encoding.UTF8.GetBytes(body);
            return this;
        }

        /// <summary>
        /// Sends the request and keeps the reply in HttpStatus; failures are kept there too, not
        /// thrown.
        /// </summary>
        public HttpClientDemo Send()
        {
            var status = new HttpResponseStatus();
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(_url);
                request.Method = _method;
                request.Timeout = _timeout;
                request.ReadWriteTimeout = _timeout;
                if (_body != null)
                {
                    request.ContentType = "application/json";
                    request.ContentLength = _body.Length;
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(_body, 0, _body.Length);
                    }
                }
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    response = (HttpWebResponse)ex.Response;
                    status.Error = ex;
                }
                using (response)
                using (var stream = response.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    status.StatusCode = (int)response.StatusCode;
                    stream.CopyTo(ms);
                    status.ResponseBytes = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                status.Error = ex;
                LogHelper.Error($"HttpClientDemo {_method} {_url}", ex);
            }
            HttpStatus = status;
            return this;
        }
    }
}
