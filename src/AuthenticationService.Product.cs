/*
 * Activates the product and submits product data to the cloud. GetProductInfo gets a CIA token,
 * takes a random key and its encrypted form from BuildChallengeCode, encrypts the card key under
 * that key and sends it with the customer fields to CloudApiHelper.Activate. The licence in the
 * reply is decrypted with the same key and saved through License.Instance. Both methods return the
 * reply text, and a BusinessException becomes Rerror JSON.
 */
using CloudAuthentication.Base;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace CloudAuthentication
{
    public partial class AuthenticationService
    {
        private static readonly JavaScriptSerializer JavaScriptSerializer = new JavaScriptSerializer();

        /// <summary>
        /// 登录CIA后激活产品，成功时保存授权
        /// </summary>
        /// <returns>返回JSON</returns>
        private string GetProductInfo(string userName, string password, string cardNo, string cardCdKey, string companyName, string address, string postalcode, string contacts, string phone, string business, string enterpriseScale, string email, string province, string city, string area)
        {
            try
            {
                string ciaToken = CIAApiHelper.GetToken(userName, password);

                byte[] challengeCodeSrc;
                string challengeCodeValue;
                this.BuildChallengeCode(out challengeCodeSrc, out challengeCodeValue);
                string encryptCdKey = Convert.ToBase64String(DES3.Encrypt(Encoding.UTF8.GetBytes(cardCdKey), challengeCodeSrc));

                Dictionary<string, string> customerData = new Dictionary<string, string>
                {
                    { "ciaToken", ciaToken },
                    { "cardNo", cardNo },
                    { "cardCdKey", encryptCdKey },
                    { "clientChallengeCode", challengeCodeValue },
                    { "companyName", companyName },
                    { "address", address },
                    { "postalcode", postalcode },
                    { "contacts", contacts },
                    { "phone", phone },
                    { "business", business },
                    { "enterpriseScale", enterpriseScale },
                    { "email", email },
                    { "province", province },
                    { "city", city },
                    { "area", area }
                };
                string activateJson = string.Empty;
                dynamic jsondata = CloudApiHelper.Activate(customerData, out activateJson);
                // The licence value is Base64 ciphertext; re-encoding the decrypted bytes as
                // Base64 gives the form that License.Content decodes to JSON. A failed Activate
                // throws before this line, so nothing is saved then.
                License.Instance.Save(Convert.ToBase64String(DES3.Decrypt(Convert.FromBase64String(jsondata.license.value), challengeCodeSrc)), cardCdKey);
                LoggerAdapter.Info("Activate获取内容:" + activateJson);
                return activateJson;
            }
            catch (BusinessException ex)
            {
                // Only business errors become JSON, as
                // {"result":"false","error":{"code":..,"msg":..},"data":""}; other exceptions,
                // such as a file error in Save, reach the caller.
                return ReturnInfos.Rerror(ex.ErrorCode, ex.DetailMessage, "false", "");
            }
        }

        /// <summary>
        /// 向云端提交加密的产品信息
        /// </summary>
        /// <param name="post">数据类型</param>
        /// <param name="encryptData">加密数据</param>
        /// <param name="acctoken">CIA令牌</param>
        /// <returns>返回JSON</returns>
        private string GetProductInfoByBuiltinCard(CspToCloudProductInfoDataPost post, string encryptData, string acctoken)
        {
            try
            {
                string outjson = string.Empty;
                // Only the raw reply text is passed on; PostProductInfo sets it only on success
                // and turns its other failures into BusinessException as well.
                CloudApiHelper.PostProductInfo(acctoken, post, encryptData, out outjson);
                return outjson;
            }
            catch (BusinessException ex)
            {
                return ReturnInfos.Rerror(ex.ErrorCode, ex.DetailMessage, "false", "");
            }
        }
    }
}
