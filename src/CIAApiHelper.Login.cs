/*
 * Reads the CIA settings once from the library's own config and signs a user in. Authentication
 * posts client ID, user name, password and auth code to /internal_api/authentication and keeps the
 * code from the reply. It then exchanges that code for a token through GetTokenByAuthCode;
 * failures are logged and leave as BusinessException.
 */
using CloudAuthentication.Base;
using System;
using System.Collections.Generic;
using System.Configuration;

namespace CloudAuthentication
{
    public partial class CIAApiHelper
    {
        /// <summary>
        /// A missing key makes the indexer return null, so .Value throws and the type initializer
        /// fails; every later use of CIAApiHelper then throws TypeInitializationException.
        /// </summary>
        static CIAApiHelper()
        {
            // The library's own settings: CloudAuthentication.dll.config beside the DLL.
            KeyValueConfigurationCollection settings = ConfigurationManager.OpenExeConfiguration(typeof(CIAApiHelper).Assembly.Location).AppSettings.Settings;
            CIAUrl = settings["CIAUrl"].Value;
            AppKey = settings["CIAAppKey"].Value;
            AppSecret = settings["CIAAppSecret"].Value;
            ClientID = settings["CIAClientID"].Value;
            ClientSecret = settings["CIAClientSecret"].Value;
        }

        /// <summary>
        /// 用户登录，以返回的授权码换取令牌
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="authCode">认证码</param>
        /// <returns>令牌</returns>
        public static string Authentication(string userName, string password, string authCode)
        {
            var postPara = new Dictionary<string, string>();
            postPara.Add("client_id", ClientID);
            postPara.Add("username", userName);
            postPara.Add("password", password);
            postPara.Add("auth_code", authCode);

            string code = string.Empty;

            try
            {
                _httpCaller.Request("/internal_api/authentication", postPara, s =>
                {
                    dynamic jsonobj = JSONParser.Dynamic(s);

                    // A missing code reads as null through JSONParser and goes to ExceptionHanding
                    // with the parsed reply and the raw text.
                    if (!string.IsNullOrEmpty(jsonobj.code))
                    {
                        code = jsonobj.code;
                    }
                    else
                    {
                        ExceptionHanding("/internal_api/authentication", jsonobj, s);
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
                // Any other failure, such as a network or parse error, becomes code "90000" with
                // Variables holding the endpoint URL and the message, which the log joins into one
                // line.
                BusinessException bizex = new BusinessException("90000", ex.Message, "", "");
                bizex.Variables = new List<string> { _httpCaller.ApiUrl + "/internal_api/authentication", ex.Message };
                LoggerAdapter.Error(bizex.Variables, bizex);
                throw bizex;
            }
            return GetTokenByAuthCode(code);
        }
    }
}
