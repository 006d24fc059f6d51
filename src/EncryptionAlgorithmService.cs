namespace CloudAuthentication
{
    /// <summary>
    /// 加解密服务
    /// </summary>
    public class EncryptionAlgorithmService
    {
        /// <summary>
        /// 3DES解密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public byte[] DecryptByDES3(byte[] data, byte[] key)
        {
            // On any failure this throws BusinessException with code "1002".
            return DES3.Decrypt(data, key);
        }

        /// <summary>
        /// 3DES加密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public byte[] EncryptByDES3(byte[] data, byte[] key)
        {
            // On any failure this throws BusinessException with code "01001".
            return DES3.Encrypt(data, key);
        }
    }
}
