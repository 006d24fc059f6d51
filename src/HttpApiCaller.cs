/*
 * Sends form-encoded HTTP requests to ApiUrl plus a suffix and passes the response body as a
 * string to a success callback. Request installs a certificate check, then uses Method to choose
 * RequestByPost or RequestByGet. Both build the same URL-encoded parameter string, log before and
 * after the call, and rethrow any failure once it is logged. Received cookies are kept in
 * _cookieContainer and sent with later requests from the same instance, so ApiUrl and Method must
 * be set first.
 */
using CloudAuthentication.Base;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;

namespace CloudAuthentication
{
    internal class HttpApiCaller
    {
        /// <summary>
        /// 管理地址【http或https开头】
        /// </summary>
        public string ApiUrl { get; set; }

        /// <summary>
        /// 方法类型【POST或GET】
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// cookie容器
        /// </summary>
        private CookieContainer _cookieContainer;

        /// <summary>
        /// 请求接口
        /// </summary>
        /// <param name="urlSuffix">请求url后缀</param>
        /// <param name="dataObj">请求参数</param>
        /// <param name="success"></param>
        /// <param name="error"></param>
        public void Request(string urlSuffix, Dictionary<string, string> dataObj, Action<string> success, Action<string> error = null)
        {
            // This assignment is process-wide and repeats on every call, so it affects all HTTPS
            // connections. A server certificate is accepted only when there are no SSL policy
            // errors.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            switch (Method)
            { 
                // Method is matched case-sensitively: any other value, including null or "post",
                // sends a GET.
                case "POST":
                    RequestByPost(urlSuffix, dataObj, success, error);
                    break;
                default:
                    RequestByGet(urlSuffix, dataObj, success, error);
                    break;
            }
        }

        /// <summary>
        /// POST方法获取JSON数据
        /// </summary>
        /// <param name="urlSuffix">请求url后缀</param>
        /// <param name="dataObj">请求参数</param>
        private void RequestByPost(string urlSuffix, Dictionary<string, string> dataObj, Action<string> success, Action<string> error)
        {
            //POST请求参数转换
            string content = string.Empty;
            // Values are URL-encoded but keys are not, so {a:"1 2", b:"x"} becomes "&a=1+2&b=x",
            // and Substring(1) then drops the leading '&'. A null value throws at ToString before
            // any request is made, outside the try.
            if (dataObj != null && dataObj.Count > 0)
            {
                foreach (var it in dataObj)
                {
                    content = (content + "&" + it.Key + "=" + HttpUtility.UrlEncode(it.Value.ToString()));
                }
                content=content.Substring(1);
            }
            //创建POST请求
            HttpWebRequest request = WebRequest.Create(ApiUrl + urlSuffix) as HttpWebRequest;

            //Cookie初始化
            CookieContainer cookies = _cookieContainer ?? new CookieContainer();
            // The container is stored back into _cookieContainer only after a response arrives.
            // Cookies set by the server therefore travel with later calls, while a failed first
            // request leaves the field null.
            request.CookieContainer = cookies;

            //配置请求基本信息
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
            // The 30000 ms limit covers GetRequestStream and GetResponse; KeepAlive lets later
            // requests reuse the connection.
            request.Timeout = 30000;
            request.KeepAlive = true;
            //写入请求流
            byte[] data = Encoding.UTF8.GetBytes(content);
            // ContentLength must be the UTF-8 byte count, not the character count, or non-ASCII
            // keys would truncate the body.
            request.ContentLength = data.Length;

            //执行请求开始时刻
            var watch=new System.Diagnostics.Stopwatch();
            watch.Start();
            //请求发送
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    //写入请求参数
                    stream.Write(data, 0, data.Length);
                }
                LoggerAdapter.Info(string.Format("Http请求开始,url:{0},params:{1}", ApiUrl + urlSuffix,content));
                //获取响应数据并返回
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            //Cookie传递给下次请求
                            _cookieContainer = cookies;

                            var result = reader.ReadToEnd();
                            watch.Stop();
                            LoggerAdapter.Info(string.Format("Http请求结束,耗时:{3}秒, url:{0},params:{1},result:{2}", ApiUrl + urlSuffix, content, result, watch.Elapsed.TotalSeconds));
                            // success runs inside the try, so an exception thrown by the callback
                            // is also logged as an HTTP error and rethrown.
                            success(result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAdapter.Error(string.Format("Http请求异常,耗时:{2}秒,url:{0},params:{1}", ApiUrl + urlSuffix, content, watch.Elapsed.TotalSeconds), ex);
                // Non-success HTTP statuses surface as WebException from GetResponse, so they are
                // logged here and rethrown to the caller.
                throw ex;
            }
        }

        /// <summary>
        /// GET方式获取JSON数据
        /// </summary>
        /// <param name="urlSuffix">后缀</param>
        /// <param name="dataObj">参数</param>
        private void RequestByGet(string urlSuffix, Dictionary<string, string> dataObj, Action<string> success, Action<string> error)
        {
            string content = string.Empty;
            if (dataObj != null && dataObj.Count > 0)
            {
                foreach (var it in dataObj)
                {
                    content = (content + "&" + it.Key + "=" + HttpUtility.UrlEncode(it.Value.ToString()));
                }
                content = content.Substring(1);
            }
            // The '?' is appended even when content is empty. urlSuffix is joined directly to
            // ApiUrl, so it must supply any '/' itself.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ApiUrl + urlSuffix + "?" + content);
            request.Method = "GET";
            // No Timeout is set here, so the HttpWebRequest default of 100 seconds applies instead
            // of the 30 seconds used for POST.
            var cookies = _cookieContainer == null ? new CookieContainer() : _cookieContainer;
            request.CookieContainer = cookies;
            var result = string.Empty;
            try
            {
                LoggerAdapter.Info(string.Format("Http请求开始,url:{0},params:{1}", ApiUrl + urlSuffix, content));
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var sr = new StreamReader(stream, Encoding.UTF8))
                        {
                            _cookieContainer = cookies;
                            result = sr.ReadToEnd();
                            LoggerAdapter.Info(string.Format("Http请求开始,url:{0},params:{1},result:{2}", ApiUrl + urlSuffix, content, result));
                            success(result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerAdapter.Error(string.Format("Http请求异常,url:{0},params:{1}", ApiUrl + urlSuffix, content), ex);
                throw ex;
            }
        }
    }
}
