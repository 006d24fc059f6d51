using System.Runtime.Remoting.Messaging;
using System.Web;

namespace CloudAuthentication.Base
{
    public sealed partial class Constants
    {
        /// <summary>
        /// 取Web端虚拟路径
        /// </summary>
        /// <returns></returns>
        public static string GetVirtualPath()
        {
            // Same context lookup as GetWebPort; outside a request there is no virtual path.
            HttpContext curContext = HttpContext.Current ?? CallContext.GetData("Current") as HttpContext;
            return curContext == null ? "" : curContext.Request.ApplicationPath;
        }
    }
}
