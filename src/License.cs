/*
 * Keeps the single local licence: Read loads the content, card key and error code from
 * LicenseFilePath, and Save writes them there, overwriting the file. LicenseFilePath must be set
 * before either is called. CardNo, ActivationCode and IsValidTDog decode Content on each access
 * from Base64 to UTF-8 JSON and read fields from it through JSONParser.
 */
using System;
using System.IO;
using System.Text;

namespace CloudAuthentication
{
    /// <summary>
    /// 本机授权：授权内容、卡密钥和错误代码以key=value行保存在LicenseFilePath
    /// </summary>
    public class License
    {
        /// <summary>
        /// license文件路径
        /// </summary>
        public static string LicenseFilePath;

        private static readonly License instance = new License();

        /// <summary>
        /// 全局唯一License实例
        /// </summary>
        public static License Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Empty means no error; any other value makes IsValidTDog false.
        /// </summary>
        private string errorCode = string.Empty;

        /// <summary>
        /// 授权内容：云端签发的授权JSON的Base64
        /// </summary>
        public string Content { get; private set; } = string.Empty;

        /// <summary>
        /// 卡密钥
        /// </summary>
        public string CDKey { get; private set; } = string.Empty;

        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo
        {
            get { return string.IsNullOrEmpty(Content) ? "" : Licence().cardNo; }
        }

        /// <summary>
        /// 激活码
        /// </summary>
        public string ActivationCode
        {
            get { return string.IsNullOrEmpty(Content) ? "" : Licence().activationCode; }
        }

        /// <summary>
        /// 读取license文件；文件不存在时抛出异常
        /// </summary>
        public void Read()
        {
            string content = string.Empty, cdKey = string.Empty, error = string.Empty;
            foreach (string ln in File.ReadAllLines(LicenseFilePath))
            {
                // Splitting at the first '=' keeps Base64 padding in the value: "content=ab=="
                // gives key "content" and value "ab==".
                int pos = ln.IndexOf("=");
                if (pos == -1)
                {
                    continue; //非法数据
                }
                string value = ln.Substring(pos + 1);
                switch (ln.Substring(0, pos))
                {
                    case "content":
                        content = value;
                        break;
                    case "cdkey":
                        cdKey = value;
                        break;
                    case "errorcode":
                        error = value;
                        break;
                }
            }
            // Every field is replaced, so a key absent from the file clears it; for a repeated key
            // the last line wins, and unknown keys are ignored.
            Content = content;
            CDKey = cdKey;
            errorCode = error;
        }

        /// <summary>
        /// 保存授权
        /// </summary>
        public void Save(string content, string cdKey)
        {
            Save(content, cdKey, string.Empty);
        }

        /// <summary>
        /// 保存授权及错误代码
        /// </summary>
        public void Save(string content, string cdKey, string errorCode)
        {
            // The file is written before the fields change, so a failed write leaves the in-memory
            // licence as it was.
            File.WriteAllLines(LicenseFilePath, new[] { "content=" + content, "cdkey=" + cdKey, "errorcode=" + errorCode });
            Content = content;
            CDKey = cdKey;
            this.errorCode = errorCode;
        }

        /// <summary>
        /// 是否是有效的云通卡授权
        /// </summary>
        public bool IsValidTDog()
        {
            // The checks short-circuit, so Content is decoded only when it is present and no error
            // code is set.
            return !string.IsNullOrEmpty(Content) && string.IsNullOrEmpty(errorCode) && Licence().tDog == true;
        }

        private dynamic Licence()
        {
            return JSONParser.Dynamic(Encoding.UTF8.GetString(Convert.FromBase64String(Content)));
        }
    }
}
