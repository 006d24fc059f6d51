using System.Web.Script.Serialization;

namespace CloudAuthentication
{
    /// <summary>
    /// 返回信息
    /// </summary>
    public static class ReturnInfos
    {
        /// <summary>
        /// 生成返回JSON，格式同云接口的返回：result、error.code、error.msg，另加data
        /// </summary>
        /// <param name="code">错误代码</param>
        /// <param name="msg">错误信息</param>
        /// <param name="result">"true"或"false"</param>
        /// <param name="data">数据</param>
        /// <returns>返回JSON</returns>
        public static string Rerror(string code, string msg, string result, string data = "")
        {
            return new JavaScriptSerializer().Serialize(new { result = result, error = new { code = code, msg = msg }, data = data });
        }
    }
}
