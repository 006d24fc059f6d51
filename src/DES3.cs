/*
 * Encrypts and decrypts whole byte arrays with Triple DES in ECB mode; EncryptionAlgorithmService
 * forwards its calls here. Each call builds its own provider, so calls share no state. Any failure
 * is logged together with the exception and rethrown as BusinessException, so callers never see
 * the original exception type.
 */
using CloudAuthentication.Base;
using System;
using System.Security.Cryptography;

namespace CloudAuthentication
{
    public class DES3
    {
        private static readonly ILog _log;
        /// <summary>
        /// 3DES加密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            byte[] ret = null;
            try
            {
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                // Setting Key throws for lengths other than 16 or 24 bytes or for a weak key, and
                // the catch below turns that into BusinessException.
                des.Key = key;
                // ECB transforms each 8-byte block independently and needs no IV. Padding keeps
                // the provider default, PKCS7, which Decrypt sets explicitly, so the two methods
                // match.
                des.Mode = CipherMode.ECB;
                ICryptoTransform DESEncrypt = des.CreateEncryptor();
                // Null data fails at data.Length inside the try, so it also surfaces as
                // BusinessException. PKCS7 always adds padding: 10 bytes become 16, and 16 become
                // 24.
                ret = DESEncrypt.TransformFinalBlock(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                LoggerAdapter.Error("3DES加密异常", ex);
                throw new BusinessException("01001","3DES加密异常");
            }

            return ret;
        }
        /// <summary>
        /// 3DES解密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            byte[] ret = null;
            try
            {
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                des.Key = key;
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                ICryptoTransform DESDecrypt = des.CreateDecryptor();

                // This fails when data is not a whole number of 8-byte blocks or when its final
                // padding bytes are invalid.
                ret =  DESDecrypt.TransformFinalBlock(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                LoggerAdapter.Error("3DES解密异常", ex);
                throw new BusinessException("1002", "3DES解密异常");
            }
            return ret;
        }
    }
}
