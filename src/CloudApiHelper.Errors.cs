/*
 * Posts encrypted product data to the cloud and turns unsuccessful replies into BusinessException.
 * The static constructor reads CloudUrl and the app key from the library's config and builds the
 * one HttpApiCaller shared by the class. PostProductInfo sends appKey, ciaToken, type and
 * encryptData. A reply whose result is true is returned along with its raw text, any other reply
 * goes to ExceptionHanding, and other failures are wrapped, logged and thrown.
 */
using CloudAuthentication.Base;
using System;
using System.Collections.Generic;
using System.Configuration;

namespace CloudAuthentication
{
    public partial class CloudApiHelper
    {
        static CloudApiHelper()
        {
            // The library's own settings: CloudAuthentication.dll.config beside the DLL.
            KeyValueConfigurationCollection settings = ConfigurationManager.OpenExeConfiguration(typeof(CloudApiHelper).Assembly.Location).AppSettings.Settings;
            CloudUrl = settings["CloudUrl"].Value;
            AppKey = settings["CloudAppKey"].Value;
            _httpCaller = new HttpApiCaller { ApiUrl = CloudUrl };
        }

        /// <summary>
        /// 向云端提交加密的产品信息
        /// </summary>
        /// <param name="token">CIA令牌</param>
        /// <param name="post">数据类型</param>
        /// <param name="encryptData">加密数据</param>
        /// <returns></returns>
        public static object PostProductInfo(string token, CspToCloudProductInfoDataPost post, string encryptData, out string outjson)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("appKey", AppKey);
            data.Add("ciaToken", token);
            // The enum name is sent as is, e.g. "CspToCloudProductRestoreLicense".
            data.Add("type", post.ToString());
            data.Add("encryptData", encryptData);
            dynamic ret = null;
            string outs = string.Empty;
            try
            {
                // The method is a property of the shared caller, so it is set before each request
                // that needs POST.
                _httpCaller.Method = "POST";
                _httpCaller.Request("/internal_api/v1/product/cspToCloudProductInfo", data, s =>
                {
                    //Dynamic返回的新JSON对象
                    var result = JSONParser.Dynamic(s);
                    outs = s;
                    // Only a JSON true passes; a missing result reads as null, fails the test and
                    // takes the error path.
                    if (result.result == true)
                    {
                        ret = result;
                    }
                    else
                    {
                        ExceptionHanding("/internal_api/v1/product/cspToCloudProductInfo", result, s);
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
                ex.Variables = new List<string>() { _httpCaller.ApiUrl + "/internal_api/v1/product/cspToCloudProductInfo", ex2.Message };
                LoggerAdapter.Error(ex.Variables, ex);
                throw ex;
            }
            // Reached only after success, so outjson is assigned only when the reply reported
            // result true.
            outjson = outs;
            return ret;
        }

        /// <summary>
        /// Always throws: a reply with an error object becomes a business error with its code and
        /// message, and anything else a generic cloud error whose Variables hold the endpoint URL
        /// and raw response.
        /// </summary>
        private static void ExceptionHanding(string api, dynamic exObj, string exStr)
        {
            // For example {"result":false,"error":{"code":"1009","msg":"..."}} throws a
            // BusinessException with code "1009"; a reply without error gets the generic code and
            // keeps the URL and raw text in Variables for the log.
            if (exObj.error != null)
            {
                BusinessException ex = new BusinessException(exObj.error.code, exObj.error.msg, "", "");
                LoggerAdapter.Error(ex.Message, ex);
                throw ex;
            }
            else
            {
                BusinessException ex = new BusinessException("SysManage_Authentication_Cloud_90000", "调用云接口异常", "", "");
                ex.Variables = new List<string> { _httpCaller.ApiUrl + api, exStr };
                LoggerAdapter.Error(ex.Variables, ex);
                throw ex;
            }
        }
    }
}
