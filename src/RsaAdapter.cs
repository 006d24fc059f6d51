/*
 * Makes a random 3DES key and its RSA encryption under the public key from Consts, as the
 * challenge code sent to the server.
 */
using System;
using System.Security.Cryptography;

namespace CloudAuthentication
{
    /// <summary>
    /// 挑战码
    /// </summary>
    public class RsaAdapter
    {
        /// <summary>
        /// 生成挑战码
        /// </summary>
        /// <param name="n">3DES密钥中8字节密钥的个数</param>
        /// <param name="src">随机生成的3DES密钥</param>
        /// <param name="value">用服务端公钥加密src后的Base64</param>
        public static void GenerateChallengeCode(int n, out byte[] src, out string value)
        {
            // For n = 3 this is 24 bytes, a key of three 8-byte parts.
            src = new byte[n * 8];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(src);
            }
            value = Convert.ToBase64String(RSA.EncryptByPublicKey(src, Convert.FromBase64String(Consts.RSA_P), Convert.FromBase64String(Consts.RSA_E)));
        }
    }
}
