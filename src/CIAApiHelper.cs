/*
 * Wraps a remote authentication service that is reached over HTTP POST: it gets an authorization
 * code, turns it into an access token, and looks up product or certification data by a key. Every
 * request goes through a fresh HttpApiCaller pointed at CIAUrl and hands the raw response text to
 * a callback that parses it as dynamic JSON. Responses without the expected field go to
 * ExceptionHanding, which always throws a BusinessException. Each public method logs and rethrows
 * BusinessException, and wraps any other exception as a BusinessException that records the full
 * endpoint URL and the original message. GetToken chains the calls: first GetAuthCode, then a
 * token request.
 */
using CloudAuthentication.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CloudAuthentication
{
    public partial class CIAApiHelper
    {
        /// <summary>
        /// Api地址
        /// </summary>
        public static string CIAUrl { get; private set; }

        /// <summary>
        /// CIA分配给的AppKey
        /// </summary>
        public static string AppKey { get; private set; }

        /// <summary>
        /// CIA分配给的AppSecret
        /// </summary>
        public static string AppSecret { get; private set; }

        /// <summary>
        /// 第三方应用标识
        /// </summary>
        public static string ClientID { get; private set; }

        /// <summary>
        /// 第三方应用密钥
        /// </summary>
        public static string ClientSecret { get; private set; }

        /// <summary>
        /// HttpAPI请求
        /// </summary>
        static HttpApiCaller _httpCaller
        {
            get
            {
               // A new caller is built on each access, so it uses whatever CIAUrl holds at that
               // moment, and no caller state is shared between requests.
               return new HttpApiCaller { ApiUrl = CIAUrl };
            }
        }

        /* 获取授权码 */
        public static object GetAuthCode()
        {
            // Set only inside the response callback; the caller returns it as it is.
            dynamic ret = null;

            var postPara = new Dictionary<string, string>();
            postPara.Add("client_id", ClientID);
            // The service answers in JSONP form, wrapped in a function call named by this value,
            // and the callback strips that wrapper.
            postPara.Add("callback", "callback");

            try
            {
                _httpCaller.Request("/internal_api/authorizeByJsonp", postPara, s =>
                {
                    // Removes the wrapper so plain JSON remains, e.g.
                    // callback({"auth_code":"a1"}); becomes {"auth_code":"a1"}.
                    s = s.Replace("callback(", "").Replace("});", "}");

                    dynamic jsonobj = JSONParser.Dynamic(s);
                    // An auth_code means no session exists yet, so credentials must be sent with
                    // it; a code means the user is already logged in and the code can be traded
                    // for a token directly.
                    if (!string.IsNullOrEmpty(jsonobj.auth_code))
                    {
                        ret = new { IsLogined = false, AuthCode = jsonobj.auth_code };
                    }
                    else if (!string.IsNullOrEmpty(jsonobj.code))
                    {
                        ret = new { IsLogined = true, Code = jsonobj.code };
                    }
                    else
                    {
                        // Neither field was present; this call always throws, so ret stays null.
                        ExceptionHanding("/internal_api/authorizeByJsonp", jsonobj, s);
                    }
                });
            }
            catch (BusinessException biz)
            {
                LoggerAdapter.Error(biz.Message, biz);
                // Business errors from ExceptionHanding were already logged there, so they are
                // logged a second time here.
                throw biz;
            }
            catch (Exception ex)
            {
                BusinessException bizex;
                // When the exception message contains this text, a message asking the user to
                // check the external network connection replaces the raw one.
                if (ex.Message.Contains("无效的 JSON 基元"))
                {
                    bizex = new BusinessException("90000", "网络请求数据格式错误，请检查是否连接外网", "", "");
                }
                else
                {
                    bizex = new BusinessException("90000", ex.Message, "", "");
                }
                // Variables holds the full request URL and the original message for the log entry.
                bizex.Variables = new List<string> { _httpCaller.ApiUrl + "/internal_api/authorizeByJsonp", ex.Message };
                LoggerAdapter.Error(bizex.Variables, bizex);
                throw bizex;
            }

            return ret;
        }

        /* 获取accessToken */
        public static string GetToken(string userName, string password)
        {
            string token = string.Empty;

            try
            {
                // 步骤一 获取授权码
                dynamic getAuthCodeRes = GetAuthCode();
                if (null == getAuthCodeRes)
                {
                    LoggerAdapter.Error("身份验证码无效");
                }
                // IsLogined selects which field of the anonymous result is used: Code for an
                // existing session, AuthCode for a credential login.
                if (getAuthCodeRes.IsLogined)
                {
                    // 步骤二  客户登录  获取accses_token
                    token = GetTokenByAuthCode(getAuthCodeRes.Code);
                }
                else
                {
                    // Sends the user's credentials together with the fresh auth code to get a
                    // token.
                    token = Authentication(userName, password, getAuthCodeRes.AuthCode);
                }
            }
            catch (BusinessException biz)
            {
                // Only BusinessException is caught; the methods called here already turn other
                // exceptions into it.
                throw biz;
            }

            return token;
        }

        /// <summary>
        /// 根据授权码获取令牌
        /// </summary>
        /// <param name="authCode"></param>
        /// <returns></returns>
        public static string GetTokenByAuthCode(string authCode)
        {
            var postPara = new Dictionary<string, string>();
            postPara.Add("client_id", ClientID);
            postPara.Add("client_secret", ClientSecret);
            postPara.Add("code", authCode);
            // Standard OAuth authorization_code grant: the client proves its identity with its id
            // and secret and sends the code it received.
            postPara.Add("grant_type", "authorization_code");

            string token = string.Empty;

            try
            {
                _httpCaller.Request("/oauth/token", postPara, s =>
                {
                    dynamic jsonobj = JSONParser.Dynamic(s);

                    // Any non-null access_token is taken as success; otherwise the error fields of
                    // the response decide which exception is thrown.
                    if (jsonobj.access_token != null)
                    {
                        token = jsonobj.access_token;
                    }
                    else
                    {
                        ExceptionHanding("/oauth/token", jsonobj, s);
                    }
                });
            }
            catch (BusinessException biz)
            {
                LoggerAdapter.Error(biz.Message, biz);
                throw biz;
            }
            catch (Exception ex)
            {
                BusinessException bizex = new BusinessException("90000", ex.Message, "", "");
                bizex.Variables = new List<string> { _httpCaller.ApiUrl + "/oauth/token", ex.Message };
                LoggerAdapter.Error(bizex.Variables, bizex);
                throw bizex;
            }
            // Still empty only if the callback never set it, because the failure path throws.
            return token;
        }

        /// <summary>
        /// 获取畅捷通客户端库存信息
        /// </summary>
        /// <param name="dogid"></param>
        /// <param name="outjson"></param>
        /// <returns></returns>
        public static object GetCustmomerInfo(string dogid, out string outjson)
        {
            var userdata = new Dictionary<string, string>();
            userdata.Add("appKey", AppKey);
            userdata.Add("appSecret", AppSecret);
            // The dog id is sent under the field name softDog; the app key and secret identify the
            // calling application.
            userdata.Add("softDog", dogid);
            object ret = null;
            string outs = string.Empty;

            try
            {
                _httpCaller.Request("/internal_api/thirdPlatformProductInfo/getProductInfo", userdata, s =>
                {
                    dynamic jsonobj = JSONParser.Dynamic(s);
                    // The raw response is kept before the result check, but on failure the method
                    // throws, so callers see outjson only after success.
                    outs = s;

                    // Success needs result to be exactly true; a missing or false result goes to
                    // error mapping.
                    if (jsonobj.result == true)
                    {
                        ret = jsonobj;
                    }
                    else
                    {
                        ExceptionHanding("/internal_api/thirdPlatformProductInfo/getProductInfo", jsonobj, s);
                    }
                });
            }
            catch (BusinessException biz)
            {
                LoggerAdapter.Error(biz.Message, biz);
                throw biz;
            }
            catch (Exception ex)
            {
                // Uses a different error code from the other methods, so callers can tell which
                // call failed.
                var exGetCustmomerInfo = new BusinessException("SysManage_Authentication_Cloud_90000", ex.Message, "", "");
                exGetCustmomerInfo.Variables = new List<string> { _httpCaller.ApiUrl + "/internal_api/thirdPlatformProductInfo/getProductInfo", ex.Message };
                LoggerAdapter.Error(exGetCustmomerInfo.Variables, exGetCustmomerInfo);
                throw exGetCustmomerInfo;
            }
            outjson = outs;
            return ret;
        }

     

        /// <summary>
        /// Turns an error response into a BusinessException and never returns normally. A known
        /// errorCode is rethrown with that same code and a user-facing message; an unknown or
        /// missing errorCode gets a generic code and keeps the URL and raw response text for
        /// diagnosis.
        /// </summary>
        private static void ExceptionHanding(string api, dynamic exObj, string exStr)
        {
            // With no errorCode field at all, the response is treated like an unknown error.
            if (exObj.errorCode != null)
            {
                // The codes are compared as strings, so the service has to send them in quoted
                // form for these branches to match.
                if (exObj.errorCode == "20119")
                {
                    var exUserNoExist = new BusinessException(exObj.errorCode, "您输入的畅捷通账户不存在", "", "");
                    LoggerAdapter.Error(exUserNoExist.Message, exUserNoExist);
                    throw exUserNoExist;
                }
                else if (exObj.errorCode == "20129")
                {
                    var exUserPasswordError = new BusinessException(exObj.errorCode, "您输入的密码不正确", "", "");
                    LoggerAdapter.Error(exUserPasswordError.Message, exUserPasswordError);
                    throw exUserPasswordError;
                }
                else if (exObj.errorCode == "25003")
                {
                    var exAuthCodeNotMatchClient = new BusinessException(exObj.errorCode, "认证码与客户端不匹配", "", "");
                    LoggerAdapter.Error(exAuthCodeNotMatchClient.Message, exAuthCodeNotMatchClient);
                    throw exAuthCodeNotMatchClient;
                }
                else if (exObj.errorCode == "25004")
                {
                    var exAuthenCodeNotExist = new BusinessException(exObj.errorCode, "认证码不存在", "", "");
                    LoggerAdapter.Error(exAuthenCodeNotExist.Message, exAuthenCodeNotExist);
                    throw exAuthenCodeNotExist;
                }
                //client_secret与client_id不匹配
                else if (exObj.errorCode == "25019")
                {
                    var exClientNotExist = new BusinessException(exObj.errorCode, "client_id与client_secret不匹配", "", "");
                    LoggerAdapter.Error(exClientNotExist.Message, exClientNotExist);
                    throw exClientNotExist;
                }
                else if (exObj.errorCode == "25020")
                {
                    var exClientIDNotExist = new BusinessException(exObj.errorCode, "指定client_id的客户端不存在", "", "");
                    LoggerAdapter.Error(exClientIDNotExist.Message, exClientIDNotExist);
                    throw exClientIDNotExist;
                }
                else if (exObj.errorCode == "25021")
                {
                    var exRedirectNotMatch = new BusinessException(exObj.errorCode, "client_id与redirect不匹配", "", "");
                    LoggerAdapter.Error(exRedirectNotMatch.Message, exRedirectNotMatch);
                    throw exRedirectNotMatch;
                }
                else if (exObj.errorCode == "25032")
                {
                    var exCICMissing = new BusinessException(exObj.errorCode, "授权码没有对应的CIC值", "", "");
                    LoggerAdapter.Error(exCICMissing.Message, exCICMissing);
                    throw exCICMissing;
                }
                else if (exObj.errorCode == "20024")
                {
                    var exPasswordErrorCount = new BusinessException(exObj.errorCode, "密码输入错误次数过多,请等15分钟后再试", "", "");
                    LoggerAdapter.Error(exPasswordErrorCount.Message, exPasswordErrorCount);
                    throw exPasswordErrorCount;
                }
                else
                {
                    // The fallback keeps the raw response because it has no specific message of
                    // its own.
                    var ex = new BusinessException("SysManage_Authentication_CIA_90000", "调用CIA接口异常", "", "");
                    ex.Variables = new List<string> { _httpCaller.ApiUrl + api, exStr };
                    LoggerAdapter.Error(ex.Variables, ex);
                    throw ex;
                }
            }
            else
            {
                var ex = new BusinessException("SysManage_Authentication_CIA_90000", "调用CIA接口异常", "", "");
                ex.Variables = new List<string> { _httpCaller.ApiUrl + api, exStr };
                LoggerAdapter.Error(ex.Variables, ex);
                throw ex;
            }

        }

        /// <summary>
                /// 根据dogid的认证
                /// </summary>
                /// <param name="dogid"></param>
                /// <param name="outjson"></param>
                /// <returns></returns>
        public static object CertificationFindByKey(string dogid, out string outjson)
        {
            var userdata = new Dictionary<string, string>();
            userdata.Add("appKey", AppKey);
            userdata.Add("appSecret", AppSecret);
            // Here the dog id is sent as key, and the product is fixed to t3.
            userdata.Add("key", dogid);
            userdata.Add("product", "t3");
            object ret = null;
            string outs = string.Empty;

            try
            {
                _httpCaller.Request("/special_api/v1/certification/findByKey", userdata, s =>
                {
                    dynamic jsonobj = JSONParser.Dynamic(s);
                    // Stored before the success check; returned to the caller through outjson only
                    // when the method returns normally.
                    outs = s;

                    if (jsonobj.result == true)
                    {
                        ret = jsonobj;
                    }
                    else
                    {
                        ExceptionHanding("/special_api/v1/certification/findByKey", jsonobj, s);
                    }
                });
            }
            catch (BusinessException biz)
            {
                LoggerAdapter.Error(biz.Message, biz);
                throw biz;
            }
            catch (Exception ex)
            {
                BusinessException bizex;
                // Same message mapping as GetAuthCode, so a response that can't be parsed as JSON
                // reads as a connection problem.
                if (ex.Message.Contains("无效的 JSON 基元"))
                {
                    bizex = new BusinessException("90000", "网络请求数据格式错误，请检查是否连接外网", "", "");
                }
                else
                {
                    bizex = new BusinessException("90000", ex.Message, "", "");
                }
                bizex.Variables = new List<string> { _httpCaller.ApiUrl + "/special_api/v1/certification/findByKey", ex.Message };
                LoggerAdapter.Error(bizex.Variables, bizex);
                throw bizex;
            }

            // The out value is assigned only here, after success; any failure leaves by throwing
            // before this point.
            outjson = outs;

            return ret;
        }
    }
}
