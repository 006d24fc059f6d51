/*
 * Exposes licensing operations to COM clients: setting the license and log paths, querying product
 * info, activating, verifying, unbinding and restoring a license. Most of them return a string,
 * usually JSON built by ReturnInfos.Rerror. Most cloud calls follow one pattern.
 * BuildChallengeCode yields raw key bytes and an encoded challenge; the raw bytes key DES3 to
 * encrypt an outgoing secret or decrypt the server's reply, and the encoded challenge is sent with
 * the CloudApiHelper request. The shared License.Instance carries card number, CDKey, activation
 * code and content between calls: the verify paths read it, and VerifyActivate and Unbind save it.
 */
using CloudAuthentication.Base;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;

namespace CloudAuthentication
{
    /// <summary>
    /// 实现类
    /// </summary>
    [ComVisible(true)]
    [Guid("7610EC3E-ABF9-49E0-A2F8-45141F1E3668")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IEAuthentication))]
    public partial class AuthenticationService : IAuthentication
    {
        private static AuthenticationService _asrv;
        private static object _obj;

        /// <summary>
        /// 获得授权信息
        /// </summary>
        /// <returns>授权信息</returns>
        public string GetAuthentication()
        {


            // Returns Content of the shared License instance directly; no Read is called here,
            // unlike StartVerify, InitVerify and IsTDog2.
            return License.Instance.Content;
        }


        /// <summary>
        /// 产品激活
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="cardNo">卡号</param>
        /// <param name="cardCdKey">卡密钥</param>
        /// <param name="companyName">企业名称</param>
        /// <param name="address">地址</param>
        /// <param name="postalcode">邮政编码</param>
        /// <param name="contacts">联系人</param>
        /// <param name="phone">联系电话</param>
        /// <param name="business">行业</param>
        /// <param name="enterpriseScale">企业规模</param>
        /// <param name="email">邮箱</param>
        /// <param name="province">省份</param>
        /// <param name="city">城市</param>
        /// <param name="area">地区</param>
        /// <returns>返回JSON</returns>
        public string Activate(string userName, string password, string cardNo, string cardCdKey, string companyName, string address, string postalcode, string contacts, string phone, string business, string enterpriseScale, string email, string province, string city, string area)
        {
            // Passes all fifteen arguments to GetProductInfo in the same order; since every
            // parameter is a string, a swapped position would still compile.
            return GetProductInfo(userName, password, cardNo, cardCdKey, companyName, address, postalcode, contacts, phone, business, enterpriseScale, email, province, city, area);
        }


        /// <summary>
        /// 设置配置信息
        /// </summary>
        /// <param name="RC">未使用</param>
        /// <param name="LicenseFilepath">license文件路径</param>
        /// <param name="LogFilePath">日志路径</param>
        /// <returns>返回JSON</returns>
        public string Config(string RC, string LicenseFilepath, string LogFilePath)
        {
            string returnjson;
            try
            {
                // The license file path is assigned before logging is configured, so if Configuate
                // throws, the new path has already taken effect.
                License.LicenseFilePath = LicenseFilepath;

                Constants.Configuate(LogFilePath);
                // Success JSON carries code "0", "true" and message "ok"; the RC argument is never
                // read.
                returnjson = ReturnInfos.Rerror("0", "", "true", "ok");
            }
            catch (System.Exception ex)
            {
                // Any exception, not only BusinessException, becomes a failure JSON, with the
                // exception's Source used as the error code.
                returnjson = ReturnInfos.Rerror(ex.Source, ex.Message, "false", "");
            }
            return returnjson;
        }

        /// <summary>
        /// 查询产品信息
        /// </summary>
        /// <param name="cardNo">卡号</param>
        /// <param name="cdKey">卡密钥（卡简码）</param>
        /// <returns>返回JSON</returns>
        public string QueryProductInfo(string cardNo, string cdKey)
        {
            byte[] challengeCodeSrc;
            string challengeCodeValue;
            string returnJson;
            dynamic jsonObject;
            try
            {
                // A fresh challenge is built for each query; its raw bytes are the DES3 key for
                // the CD key, and its encoded value goes with the request.
                this.BuildChallengeCode(out challengeCodeSrc, out challengeCodeValue);
                string encryptCdKey = Convert.ToBase64String(DES3.Encrypt(Encoding.UTF8.GetBytes(cdKey), challengeCodeSrc));

                string queryJson = string.Empty;
                jsonObject = CloudApiHelper.GetProductInfoByCardCdKey(cardNo, encryptCdKey, challengeCodeValue, out queryJson);
                // A non-empty raw response string is returned unchanged; only when it is empty is
                // an error JSON built from error.code and error.msg of the parsed object. Only
                // BusinessException is caught below, so other exceptions reach the caller.
                if (queryJson.Length > 0)
                {
                    returnJson = queryJson;
                    return returnJson;
                }
                returnJson = ReturnInfos.Rerror(jsonObject.error.code, jsonObject.error.msg, "false");
            }
            catch (BusinessException ex)
            {
                returnJson = ReturnInfos.Rerror(ex.ErrorCode, ex.DetailMessage, "false", "");
            }

            return returnJson;
        }

        /// <summary>
        /// 按CSP用户信息查询产品信息
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public string QueryProductInfoCspUser(string userName, string password)
        {
            byte[] challengeCodeSrc;
            string challengeCodeValue;
            string returnJson;
            try
            {
                // Nothing is encrypted on the way out here; the challenge bytes are kept only to
                // decrypt the server's encryptMessage.value.
                BuildChallengeCode(out challengeCodeSrc, out challengeCodeValue);
                string queryJson = string.Empty;
                dynamic jsondata = CloudApiHelper.GetProductInfoByUser(userName, password, challengeCodeValue, out queryJson);

                // A success flag with an empty encryptMessage.value yields error 1111 rather than
                // an empty success.
                if (jsondata.result == true)
                {
                    if (!string.IsNullOrEmpty(jsondata.encryptMessage.value))
                    {
                        // Base64-decode, DES3-decrypt with this call's challenge bytes, then read
                        // as UTF-8; the plain text is logged and becomes the message of a code "0"
                        // success JSON.
                        var infoJson = Encoding.UTF8.GetString(DES3.Decrypt(Convert.FromBase64String(jsondata.encryptMessage.value), challengeCodeSrc));

                        LoggerAdapter.Info("GetCloudInfoByCspUser获取内容:"+ infoJson);
                        returnJson = ReturnInfos.Rerror("0", "", "true", infoJson);
                    }
                    else
                    {
                        returnJson = ReturnInfos.Rerror("1111", "无效信息", "false", "");
                    }
                }
                else
                {
                    returnJson = ReturnInfos.Rerror(jsondata.error.code,
                                                                    jsondata.error.msg,
                                                                    "false");

                    return returnJson;
                }
            }
            catch (BusinessException ex)
            {
                returnJson = ReturnInfos.Rerror(ex.ErrorCode, ex.DetailMessage, "false", "");
            }
            return returnJson;
        }


        /// <summary>
        /// 更新许可
        /// </summary>
        /// <param name="userName">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="cardNo">卡号</param>
        /// <param name="cardCdKey">卡密钥</param>
        /// <param name="companyName">企业名称</param>
        /// <param name="address">地址</param>
        /// <param name="postalcode">邮政编码</param>
        /// <param name="contacts">联系人</param>
        /// <param name="phone">联系电话</param>
        /// <param name="business">行业</param>
        /// <param name="enterpriseScale">企业规模</param>
        /// <param name="email">邮箱</param>
        /// <param name="province">省份</param>
        /// <param name="city">城市</param>
        /// <param name="area">地区</param>
        public void Update(string userName, string password, string cardNo, string cardCdKey, string companyName, string address, string postalcode, string contacts, string phone, string business, string enterpriseScale, string email, string province, string city, string area)
        {
            // Activate's JSON result is not passed back, since Update returns void.
            this.Activate(userName, password, cardNo, cardCdKey, companyName, address, postalcode, contacts, phone, business, enterpriseScale, email, province, city, area);
        }

        /// <summary>
        /// 开始验证
        /// </summary>
        /// <returns>返回JSON</returns>
        public string StartVerify()
        {
            string outjson = string.Empty;
            // The lambda writes outjson through the captured variable; VerifyActivate only returns
            // on success, so failed attempts leave outjson empty.
            var dispatcher = new Dispatcher(() =>
            {
                try
                {
                    // Read and verify are tried twice: any exception on the first attempt leads to
                    // one more Read and VerifyActivate before giving up.
                    License.Instance.Read();
                    return this.VerifyActivate(out outjson);
                }
                catch
                {
                    try
                    {
                        License.Instance.Read();
                        return this.VerifyActivate(out outjson);
                    }
                    catch (System.Exception ex)
                    {
                        // Only after the second failure, and only for BusinessException codes
                        // 1009, 1016 and 1019, is the license saved with empty content, the
                        // current CDKey and a code-specific string; other errors save nothing
                        // here.
                        if (ex is BusinessException)
                        {
                            if ((ex as BusinessException).ErrorCode == "1009")
                            {
                                License.Instance.Save(string.Empty, License.Instance.CDKey, "SysManage_Authentication_01009");
                            }
                            else if ((ex as BusinessException).ErrorCode == "1016")
                            {
                                License.Instance.Save(string.Empty, License.Instance.CDKey, "SysManage_Authentication_01016");
                            }
                            else if ((ex as BusinessException).ErrorCode == "1019")
                            {
                                License.Instance.Save(string.Empty, License.Instance.CDKey, "SysManage_Authentication_Cloud_01019");
                            }
                        }
                        return false;
                    }
                }

            });
            // If no attempt filled outjson, the caller gets internal error 01004 instead of an
            // empty string.
            if (outjson == string.Empty)
            {
                outjson = ReturnInfos.Rerror("01004", "内部错误", "false", "");
            }
            return outjson;
        }



        /// <summary>
        /// 验证授权信息
        /// </summary>
        /// <param name="outjson"></param>
        /// <returns>返回JSON</returns>
        private bool VerifyActivate(out string outjson)
        {

            try
            {
                if (string.IsNullOrEmpty(License.Instance.CardNo))
                    ReturnInfos.Rerror("01014", "无效CardNo", "false", "");


                if (string.IsNullOrEmpty(License.Instance.CDKey)
                    || string.IsNullOrEmpty(License.Instance.ActivationCode)
                    )
                    ReturnInfos.Rerror("01014", "无效CDKey或激活码", "false", "");


                //产生挑战码
                byte[] challengeCodeSrc;
                string challengeCodeValue;
                // One challenge per verification: its raw bytes encrypt the stored CDKey for the
                // request and later decrypt the returned license, so both steps must use this same
                // call's bytes.
                this.BuildChallengeCode(out challengeCodeSrc, out challengeCodeValue);
                //对卡密钥进行加密
                string encryptCdKey = Convert.ToBase64String(DES3.Encrypt(Encoding.UTF8.GetBytes(License.Instance.CDKey), challengeCodeSrc));
                #region 请求服务获取授权信息

                if (string.IsNullOrEmpty(challengeCodeValue))
                    ReturnInfos.Rerror("01014", "挑战码为空，请重试", "false", "");


                string verifyStr = string.Empty;
                //得到授权文件
                dynamic licenseJson = CloudApiHelper.Verify(License.Instance.CardNo, encryptCdKey, License.Instance.ActivationCode, challengeCodeValue, out verifyStr);
                //对授权文件进行解密
                License.Instance.Save(Convert.ToBase64String(DES3.Decrypt(Convert.FromBase64String(licenseJson.license.value), challengeCodeSrc)), License.Instance.CDKey);
                #endregion

                LoggerAdapter.Info("StartVerify获取内容:" + verifyStr);
                // outjson gets the raw response only on this path; every failure leaves the method
                // by throwing.
                outjson = verifyStr;
                return true;
            }
            catch (BusinessException ex)
            {
                // BusinessException is logged and rethrown, so StartVerify and InitVerify can
                // inspect its ErrorCode.
                LoggerAdapter.Error(ex.Message, ex);
                throw ex;
            }
            catch (System.Exception ex)
            {
                if (ex is BusinessException)
                {
                    LoggerAdapter.Error(ex.Message, ex);
                    throw ex;
                }
                else
                {
                    // Any non-business exception is replaced by BusinessException 01004, so
                    // callers see one internal-error code for all unexpected failures.
                    var bs = new BusinessException("01004", "内部错误", "", "");
                    throw (bs);
                }
            }

        }

        /// <summary>
        /// 注销验证授权
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        public string Unbind(string userName, string password, string cardNo)
        {
            //解除绑定返回结果
            string outjson;
            try
            {
                // Unbinding needs a local activation. No stored card number yields 01017, and a
                // different card number yields 01018. The comparison goes through ToUpper, so
                // "ab12" matches a stored "AB12".
                if (!string.IsNullOrEmpty(License.Instance.CardNo))
                {
                    if (cardNo.ToUpper() != License.Instance.CardNo.ToUpper())
                    {
                        outjson = ReturnInfos.Rerror("01018", "本机激活的卡号与要注销的卡号必须一致，才能注销", "false", "");
                        return outjson;
                    }
                }
                else
                {
                    outjson = ReturnInfos.Rerror("01017", "本机未激活，不能做注销操作", "false", "");
                    return outjson;
                }

                //解除绑定返回结果
                string cloudret = string.Empty;
                // The card number is sent upper-cased, matching the comparison above.
                dynamic jsondata = CloudApiHelper.Unbind(userName, password, cardNo.ToUpper(), out cloudret);

                if (jsondata.result == true)
                {
                    // Only a successful cloud unbind clears the local license content and CDKey;
                    // the raw response is then returned as is.
                    License.Instance.Save(string.Empty, string.Empty);
                    outjson = cloudret;
                }
                else
                {
                    outjson = ReturnInfos.Rerror(jsondata.error.code,
                                                                    jsondata.error.msg,
                                                                    "false");

                }
            }
            catch (BusinessException ex)
            {
                outjson = ReturnInfos.Rerror(ex.ErrorCode, ex.DetailMessage, "false", "");
            }
            return outjson;
        }


        /// <summary>
        /// 构造挑战码
        /// </summary>
        /// <param name="challengeCodeSrc">挑战码变量</param>
        /// <param name="challengeCodeValue">Base64编码后的挑战码</param>
        private void BuildChallengeCode(out byte[] challengeCodeSrc, out string challengeCodeValue)
        {
            // The raw challenge bytes come back in challengeCodeSrc for DES3 use, and the encoded
            // form comes back in challengeCodeValue for the request.
            RsaAdapter.GenerateChallengeCode(2, out challengeCodeSrc, out challengeCodeValue);
        }

        /// <summary>
        /// 将obj对象序列化为JSON字符串
        /// </summary>
        /// <param name="obj">非null对象</param>
        /// <returns>JSON字符串</returns>
        private string Serialize(dynamic obj)
        {
            // obj is dynamic, so the Serialize overload is bound at run time.
            return JavaScriptSerializer.Serialize(obj);
        }

        /// <summary>
        /// 按License内容验证
        /// </summary>
        /// <param name="LicenseContent"></param>
        /// <param name="challengeCodeSrc"></param>
        /// <returns></returns>
        public string SaveLicense(string LicenseContent, string challengeCodeSrc)
        {
            // Same as the three-argument overload with an empty access token.
            return SaveLicense(LicenseContent, challengeCodeSrc, "");
        }

        /// <summary>
        /// 按License内容验证
        /// </summary>
        /// <param name="LicenseContent"></param>
        /// <param name="challengeCodeSrc"></param>
        /// <returns></returns>
        public string SaveLicense(string LicenseContent, string challengeCodeSrc, string acctoken)
        {
            // Here challengeCodeSrc is a Base64 string rather than raw bytes: it is decoded to
            // form the DES3 key, and the UTF-8 license text is encrypted and then Base64-encoded.
            var encryptLicense = Convert.ToBase64String(
                    DES3.Encrypt(Encoding.UTF8.GetBytes(LicenseContent), Convert.FromBase64String(challengeCodeSrc)));
            // The encrypted license goes to GetProductInfoByBuiltinCard with the restore-license
            // post type, and its result is returned directly.
            return GetProductInfoByBuiltinCard(CspToCloudProductInfoDataPost.CspToCloudProductRestoreLicense, encryptLicense, acctoken);
        }

        /// <summary>
        /// 按云加密卡信息查询
        /// </summary>
        /// <returns></returns>
        public string CertificationFindByKey(string dogid)
        {

            try
            {
                string outjson = string.Empty;
                // An empty key returns an empty string instead of JSON, as do a successful but
                // empty result and any BusinessException, so callers must read "" as no
                // information.
                if (dogid.Length == 0)
                {
                    return "";
                }

                dynamic jsondata = CIAApiHelper.CertificationFindByKey(dogid, out outjson);
                // On success, the whole response object's string form becomes the message of a
                // code "0" JSON. On failure, the server's error message is logged, and its code
                // and message are returned as failure JSON.
                if (jsondata.result == true)
                {
                    if (!string.IsNullOrEmpty(jsondata.ToString()))
                    {
                        var infoJson = jsondata.ToString();
                        LoggerAdapter.Info("CertificationFindByKey获取内容:" + infoJson);
                        return ReturnInfos.Rerror("0", "", "true", infoJson);
                    }

                    return "";
                }

                LoggerAdapter.Info("CertificationFindByKey错误:" + jsondata.error.msg);
                return ReturnInfos.Rerror(jsondata.error.code, jsondata.error.msg, "false");
            }
            catch (BusinessException ex)
            {
                LoggerAdapter.Info("CertificationFindByKey异常错误:" + ex.DetailMessage);
                return "";
            }


        }

        /// <summary>
        /// 加密数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string RsaEncrypt(string data)
        {
            // Both Base64 strings are decoded to the byte arrays that RSA.EncryptByPublicKey takes
            // as key parts; changing either changes which key can decrypt the output.
            string modData = "37Ps5L4pDuVy/IiHsufwjhj0cqafU8Xr1uA1l2T9BRga6pLfHP/qdySMBvqNFdhR5eM9/6xpzYpjKUYGWAlexz93hgH4m3ZXfIQGS4GSIGhTAUKS03A38na25wolmhJ2boXXJnFwPcqFxrsQvEBsXcsOfYCw5kw1gmU6zo6pO3E=";
            string expData = "AQAB";

            //必须再进行一次URL编码，否则在nodejs中无法解决含有特殊字符的问题
            data = HttpUtility.UrlEncode(data, Encoding.UTF8);
            // The URL-encoded text, not the original data, is what gets encrypted, so decrypting
            // yields URL-encoded text that still needs decoding.
            byte[] dataBytes = Encoding.UTF8.GetBytes(data);
            byte[] edata = Convert.FromBase64String(modData);
            byte[] eexp = Convert.FromBase64String(expData);

            var r = RSA.EncryptByPublicKey(dataBytes, edata, eexp);
            // The encrypted bytes are returned as Base64.
            return Convert.ToBase64String(r);
        }

        /// <summary>
        /// 用云加密卡获取产品信息
        /// </summary>
        /// <returns></returns>
        public string InitVerify()
        {
            string outjson = string.Empty;
            try
            {
                License.Instance.Read();
                // Same two-attempt read and verify as StartVerify, but run directly. Success
                // returns bool.ToString(), which is "True" with a capital T, while the failure
                // path returns lowercase "false".
                return this.VerifyActivate(out outjson).ToString();
            }
            catch
            {
                try
                {
                    License.Instance.Read();
                    return this.VerifyActivate(out outjson).ToString();
                }
                catch (System.Exception ex)
                {
                    // The same three error codes as in StartVerify clear the license content after
                    // the second failure.
                    if (ex is BusinessException)
                    {
                        if ((ex as BusinessException).ErrorCode == "1009")
                        {
                            License.Instance.Save(string.Empty, License.Instance.CDKey, "SysManage_Authentication_01009");
                        }
                        else if ((ex as BusinessException).ErrorCode == "1016")
                        {
                            License.Instance.Save(string.Empty, License.Instance.CDKey, "SysManage_Authentication_01016");
                        }
                        else if ((ex as BusinessException).ErrorCode == "1019")
                        {
                            License.Instance.Save(string.Empty, License.Instance.CDKey, "SysManage_Authentication_Cloud_01019");
                        }
                    }

                    return "false";
                }

            }
        }


        /// <summary>
        /// 获取云加密卡是否是云通卡
        /// </summary>
        /// <returns></returns>
        public string IsTDog2()
        {
            // Defaults to "false". A successful check returns IsValidTDog().ToString(), which is
            // "True" or "False" capitalised, and the license is read once more if the first
            // attempt throws.
            string bret = "false";
            try
            {
                License.Instance.Read();
                bret = License.Instance.IsValidTDog().ToString();
            }
            catch
            {
                try
                {
                    License.Instance.Read();
                    bret = License.Instance.IsValidTDog().ToString();
                }
                catch (System.Exception ex)
                {
                    // The second failure is logged with its message and reported as lowercase
                    // "false".
                    LoggerAdapter.Error("获取云加密是否是云通卡错误" + ex.Message);
                    return "false";
                }
            }
            return bret;

        }



    }
}
