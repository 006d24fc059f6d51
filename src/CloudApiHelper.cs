/*
 * Wraps a set of cloud product-licensing HTTP endpoints (querying, activating, verifying and
 * unbinding products, querying site info and decoding a license) behind static methods. Each
 * method builds a dictionary of form fields that includes AppKey, sets Method on the shared static
 * _httpCaller, and then calls Request with a relative path and a callback. The callback parses the
 * response text with JSONParser.Dynamic and records the raw text. When the parsed result flag is
 * true it keeps the parsed object as the return value; otherwise it hands the path, parsed object
 * and raw text to ExceptionHanding. A BusinessException is logged and rethrown; any other
 * exception is wrapped in a new BusinessException whose Variables hold the full URL and the
 * original message.
 */
using CloudAuthentication.Base;
using System;
using System.Collections.Generic;
namespace CloudAuthentication
{
    public partial class CloudApiHelper
    {
        /// <summary>
        /// 返回错误代码集合
        /// </summary>
        public static List<string> _cloudErrList = null;
        /// <summary>
        /// One caller instance is shared by every method here, so each method must set Method
        /// immediately before its own Request call. ApiUrl is read only to build the full URL for
        /// error reports.
        /// </summary>
        private static HttpApiCaller _httpCaller;
        /// <summary>
        /// Resolves a token from the CIA credentials first, then posts it with the challenge code
        /// to the product query endpoint. The parsed response comes back as the return value, and
        /// the raw JSON text comes back through outjson.
        /// </summary>
        public static object GetProductInfoByUser(string userName, string password, string clientChallengeCode, out string outjson)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            dynamic ret = null;
            string token = string.Empty;
            try
            {
                // The token is fetched before any request data is built, so a failed login stops
                // the method before anything is sent to the product endpoint.
                token = CIAApiHelper.GetToken(userName, password);
            }
            catch (BusinessException ex1)
            {
                LoggerAdapter.Error(ex1.Message , ex1);
                // Only a BusinessException from GetToken is caught and logged here. Any other
                // exception type from the login step propagates unlogged and is not wrapped in the
                // 90000 BusinessException used for the request below.
                throw ex1;
            }
            data.Add("appKey", AppKey);
            data.Add("ciaToken", token);
            data.Add("clientChallengeCode", clientChallengeCode);
            data.Add("hasProductInfo", "true");
            string outs = string.Empty;
            try
            {
                _httpCaller.Method = "POST";
                // Request delivers the response body to the lambda as s, and the lambda writes
                // into the captured locals outs and ret. Those locals are therefore only
                // meaningful after Request returns.
                _httpCaller.Request("/internal_api/v1/product/queryCiaProducts", data, s => {
                    //Dynamic返回的新JSON对象
                    var result = JSONParser.Dynamic(s);
                    outs = s;
                    // For example, a body such as {"result":true,...} makes ret the parsed object.
                    // A body with result false leaves ret null and goes to ExceptionHanding.
                    if (result.result == true) {
                        ret = result;
                    }
                    else
                    {
                        // The raw text s is passed along with the parsed object so that the
                        // failure handling can see the unparsed response. If ExceptionHanding
                        // returns rather than throws, the method returns null with outjson still
                        // set to the raw text.
                        ExceptionHanding("/internal_api/v1/product/queryCiaProducts", result, s);
                    }
                });
            }
            catch (BusinessException ex1)
            {
                LoggerAdapter.Error(ex1.Message, ex1);
                throw ex1;
            }
            catch (Exception ex2)
            {
                // A non-business failure, such as a transport or parsing error, is turned into a
                // BusinessException. Its Variables carry the full URL, ApiUrl plus the path,
                // followed by the original message, so a single logged entry identifies the
                // endpoint.
                BusinessException ex = new BusinessException("SysManage_Authentication_Cloud_90000", ex2.Message);
                ex.Variables = new List<string>() { _httpCaller.ApiUrl + "/internal_api/v1/product/queryCiaProducts", ex2.Message };
                LoggerAdapter.Error(ex.Variables, ex);
                throw ex;
            }
            
            // outjson is assigned only on the normal path. When an exception leaves the method,
            // the caller gets no raw text.
            outjson = outs;
            return ret;
        }
        /// <summary>
        /// Card-based variant of the product query. It sends the card number and key in place of a
        /// CIA token, so no login step runs before the request.
        /// </summary>
        public static object GetProductInfoByCardCdKey(string cardNo, string cardCdKey, string clientChallengeCode, out string outjson)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("appKey", AppKey);
            data.Add("cardNo", cardNo);
            data.Add("cardCdKey", cardCdKey);
            data.Add("clientChallengeCode", clientChallengeCode);
            dynamic ret = null;
            string outs = string.Empty;
            try
            {
                _httpCaller.Method = "POST";
                _httpCaller.Request("/internal_api/v1/product/productInfo", data, s =>
                {
                    //Dynamic返回的新JSON对象
                    var result = JSONParser.Dynamic(s);
                    outs = s;
                    if (result.result == true)
                    {
                        ret = result;
                    }
                    else
                    {
                        ExceptionHanding("/internal_api/v1/product/productInfo", result, s);
                    }
                });
            }
            catch (BusinessException ex1)
            {
                LoggerAdapter.Error(ex1.Message, ex1);
                throw ex1;
            }
            catch (Exception ex2)
            {
                // Unlike the other methods, this wrapper uses the code "90000" with a fixed
                // message text. The original exception message survives only as the second entry
                // of Variables.
                BusinessException ex = new BusinessException("90000", "调用云接口异常");
                ex.Variables = new List<string>() { _httpCaller.ApiUrl + "/internal_api/v1/product/productInfo", ex2.Message };
                LoggerAdapter.Error(ex.Variables, ex);
                throw ex;
            }
            outjson = outs;
            return ret;
        }
        /// <summary>
        /// 激活
        /// </summary>
        /// <param name="customerData"></param>
        /// <returns></returns>
        public static object Activate(Dictionary<string, string> customerData, out string outjson)
        {
            dynamic ret = null;
            // customerData is modified in place, and Dictionary.Add throws if an appKey key is
            // already present. The exception is raised before the try block, so it is neither
            // logged nor wrapped. The caller's dictionary keeps the added key afterwards, so
            // passing the same dictionary to a second call throws.
            customerData.Add("appKey", AppKey);
            string outs = string.Empty;
            try
            {
                _httpCaller.Method = "POST";
                string relativeUrl = "/internal_api/v1/product/activeProduct";
                _httpCaller.Request(relativeUrl, customerData, s =>
                {
                    //Dynamic返回的新JSON对象
                    var result = JSONParser.Dynamic(s);
                    outs = s;
                    if (result.result == true)
                    {
                        ret = result;
                    }
                    else
                    {
                        ExceptionHanding("/internal_api/v1/product/activeProduct", result, s);
                    }
                });
            }
            catch (BusinessException ex1)
            {
                LoggerAdapter.Error(ex1.Message , ex1);
                throw ex1; 
            }
            catch (Exception ex2)
            {
                BusinessException ex = new BusinessException("SysManage_Authentication_Cloud_90000", ex2.Message);
                ex.Variables = new List<string>() { _httpCaller.ApiUrl + "/internal_api/v1/product/activeProduct", ex2.Message };
                LoggerAdapter.Error(ex.Variables, ex);
                throw ex;
            }
            outjson = outs;
            return ret;
        }

        /// <summary>
        /// 升级
        /// </summary>
        /// <param name="customerData"></param>
        /// <returns></returns>
        public static object Update(Dictionary<string, string> customerData, out string outjson)
        {
            // Upgrade posts to the same activeProduct endpoint as activation, with the same
            // fields. The appKey precondition on customerData therefore applies here as well.
            return CloudApiHelper.Activate( customerData, out outjson);
        }

        /// <summary>
        /// 验证激活
        /// </summary>
        /// <param name="cardNo"></param>
        /// <param name="cardCdKey"></param>
        /// <param name="activationCode"></param>
        /// <param name="clientChallengeCode"></param>
        /// <returns></returns>
        public static object Verify(string cardNo, string cardCdKey, string activationCode, string clientChallengeCode, out string outjson)
        {
            dynamic ret = null;
            // outs starts empty, so outjson is empty only if Request never invokes the callback.
            string outs = string.Empty;
            try
            {
                // The field dictionary is built inside the try block, so a failure while building
                // it would be wrapped like a request failure.
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("appKey", AppKey);
                data.Add("cardNo", cardNo);
                data.Add("activationCode", activationCode);
                data.Add("cardCdKey", cardCdKey);
                data.Add("clientChallengeCode", clientChallengeCode);
                _httpCaller.Method = "POST";
                string relativeUrl = "/internal_api/v1/product/verifyActive";
                _httpCaller.Request(relativeUrl, data, s =>
                {
                    //Dynamic返回的新JSON对象
                    var result = JSONParser.Dynamic(s);
                    outs = s;
                    if (result.result == true)
                    {
                        ret = result;
                    }
                    else
                    {
                        ExceptionHanding("/internal_api/v1/product/verifyActive", result, s);
                    }
                });
            }
            catch (BusinessException ex1)
            {
                LoggerAdapter.Error(ex1.Message, ex1);
                throw ex1;
            }
            catch (Exception ex2)
            {
                // This wrapper uses the code "01004" and logs ex.Message, where the other methods
                // log Variables. Variables still ends with the URL followed by the original
                // message, because the message is appended after the list is created.
                BusinessException ex = new BusinessException("01004", "调用云接口异常");
                ex.Variables = new List<string>() { _httpCaller.ApiUrl + "/internal_api/v1/product/verifyActive"};
                ex.Variables.Add(ex2.Message);
                LoggerAdapter.Error(ex.Message, ex);
                throw ex;
            }
            outjson = outs;
            return ret;
        }

        /// <summary>
        /// 解绑产品序列号与CIA账户的关系
        /// </summary>
        /// <param name="userName">CIA userName</param>
        /// <param name="password">CIA password</param>
        /// <param name="cardNo">产品序列号</param>
        /// <returns></returns>
        public static object Unbind(string userName, string password, string cardNo, out string outjson)
        {
            dynamic ret = null;
            string token = string.Empty;
            try
            {
              // Credential-based unbinding resolves a token and delegates to the token overload.
              // The overload's outjson and return value pass straight through, and its exceptions
              // have already been logged once there before this catch logs them again.
              token = CIAApiHelper.GetToken(userName, password);
              ret=Unbind(token, cardNo, out outjson);
                return ret;
            }
            catch (BusinessException ex1) {
                LoggerAdapter.Error(ex1.Message, ex1);
                throw;
            }
        }
        /// <summary>
        /// Removes the association between the card number and the CIA account identified by the
        /// token. The call goes to the removeProductCiaInfo endpoint and follows the same callback
        /// pattern as the other methods.
        /// </summary>
        public static object Unbind(string token, string cardNo, out string outjson)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("appKey", AppKey);
            data.Add("ciaToken", token);
            data.Add("cardNo", cardNo);
            dynamic ret = null;
            string outs = string.Empty;
            try
            {
                _httpCaller.Method = "POST";
                _httpCaller.Request("/internal_api/v1/product/removeProductCiaInfo", data, s =>
                {
                    //Dynamic返回的新JSON对象
                    var result = JSONParser.Dynamic(s);
                    outs = s;
                    if (result.result == true)
                    {
                        ret = result;
                    }
                    else
                    {
                        ExceptionHanding("/internal_api/v1/product/removeProductCiaInfo", result, s);
                    }
                });
            }
            catch (BusinessException ex1)
            {
                LoggerAdapter.Error(ex1.Message, ex1);
                throw ex1;
            }
            catch (Exception ex2)
            {
                BusinessException ex = new BusinessException("SysManage_Authentication_Cloud_90000", ex2.Message);
                ex.Variables = new List<string>() { _httpCaller.ApiUrl + "/internal_api/v1/product/removeProductCiaInfo", ex2.Message };
                LoggerAdapter.Error(ex.Variables, ex);
                throw  ex;
            }
            outjson = outs;
            return ret;
        }
        /// <summary>
        /// 获取站点信息
        /// </summary>
        /// <param name="clientChallengeCode"></param>
        /// <returns></returns>
        public static object QuerySiteInfo(string clientChallengeCode, out string outjson)
        {
             Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("appKey", AppKey);
            data.Add("clientChallengeCode", clientChallengeCode);
            dynamic ret = null;
            string outs = string.Empty;
            try
            {
                // This is the only call that uses GET. The same field dictionary is handed to
                // Request, and how the fields are encoded for GET is left to the caller object.
                _httpCaller.Method = "GET";
                _httpCaller.Request("/internal_api/v1/product/querySiteInfo", data, s =>
                {
                    //Dynamic返回的新JSON对象
                    var result = JSONParser.Dynamic(s);
                    outs = s;
                    if (result.result == true)
                    {
                        ret = result;
                    }
                    else
                    {
                        ExceptionHanding("/internal_api/v1/product/querySiteInfo", result, s);
                    }
                });
            }
            catch (BusinessException ex1)
            {
                LoggerAdapter.Error(ex1.Message, ex1);
                throw ex1;
            }
            catch (Exception ex2)
            {
                BusinessException ex = new BusinessException("SysManage_Authentication_Cloud_90000", ex2.Message);
                ex.Variables = new List<string>() { _httpCaller.ApiUrl + "/internal_api/v1/product/querySiteInfo", ex2.Message };
                LoggerAdapter.Error(ex.Variables, ex);
                throw ex;
            }
            outjson = outs;
            return ret;
        }
        /// <summary>
        /// 返回证书字符串
        /// </summary>
        /// <param name="clientChallengeCode"></param>
        /// <param name="license"></param>
        /// <returns></returns>
        public static object decodeByChallengeCode(string clientChallengeCode, string license)
        {
            // Sends the encrypted license text as encText, together with the challenge code and a
            // fixed flag of "0", to the decode endpoint.
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("appKey", AppKey);
            data.Add("clientChallengeCode", clientChallengeCode);
            data.Add("encText", license);
            data.Add("flag", "0");
            dynamic ret = null;
            string outs = string.Empty;
            try
            {
                _httpCaller.Method = "POST";
                _httpCaller.Request("/special/v1/product/decodeByChallengeCode", data, s =>
                {
                    //Dynamic返回的新JSON对象
                    var result = JSONParser.Dynamic(s);
                    outs = s;
                    if (result.result == true)
                    {
                        // The parsed response object returned by the method is where the caller
                        // reads the decode result. Unlike the other methods, there is no out
                        // parameter here.
                        ret = result;
                    }
                    else
                    {
                        ExceptionHanding("/special/v1/product/decodeByChallengeCode", result, s);
                    }
                });
            }
            catch (BusinessException ex1)
            {
                LoggerAdapter.Error(ex1.Message, ex1);
                throw ex1;
            }
            catch (Exception ex2)
            {
                BusinessException ex = new BusinessException("SysManage_Authentication_Cloud_90000", ex2.Message);
                ex.Variables = new List<string>() { _httpCaller.ApiUrl + "/special/v1/product/decodeByChallengeCode", ex2.Message };
                LoggerAdapter.Error(ex.Variables, ex);
                throw ex;
            }
            license = outs;
            return ret;
        }

        /// <summary>
        /// 产品服务端的host地址
        /// </summary>
        public static string CloudUrl { get; private set; }

        /// <summary>
        /// 信任码为系统授予的唯一标识。受信服务端通过该信任码调用服务端开放的控服API。杜绝冒充
        /// </summary>
        public static string AppKey { get; private set; }
    }
}
