using System.Security.Cryptography;

namespace CloudAuthentication
{
    /// <summary>
    /// RSA加密
    /// </summary>
    public class RSA
    {
        /// <summary>
        /// 用公钥加密（PKCS#1 v1.5）
        /// </summary>
        /// <param name="data">明文</param>
        /// <param name="modulus">公钥模数</param>
        /// <param name="exponent">公钥指数</param>
        /// <returns>密文</returns>
        public static byte[] EncryptByPublicKey(byte[] data, byte[] modulus, byte[] exponent)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(new RSAParameters { Modulus = modulus, Exponent = exponent });
                return rsa.Encrypt(data, false);
            }
        }
    }
}
