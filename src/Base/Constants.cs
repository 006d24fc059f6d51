using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Runtime.Remoting.Messaging;

namespace CloudAuthentication.Base
{
    /// <summary>
    /// 框架级别相关的参数
    /// </summary>
    public sealed partial class Constants
    {
        /// <summary>
        /// TCP协议
        /// </summary>
        public const byte TCP = 0x01;
        /// <summary>
        /// Ping协议
        /// </summary>
        public const byte PING = 0x03;

        /// <summary>
        /// 组播IP地址
        /// </summary>
        public const byte MUTICAST = 0x37;
        /// <summary>
        /// UDP
        /// </summary>
        public const byte UDP = 0x42;

        /// <summary>
        /// 服务端注册消息码
        /// </summary>
        public const byte REGISTER = 0x63;
        /// <summary>
        /// 注册请求(发送通道)
        /// </summary>
        public const byte REGISTER_IN = 0x64;
        /// <summary>
        /// 注册请求(接收通道)
        /// </summary>
        public const byte REGISTER_OUT = 0x65;

        /// <summary>
        /// 测试用的
        /// </summary>
        public const byte TEST = 0x4d;

        /// <summary>
        /// 测试用的
        /// </summary>
        public const byte TEST_OK = 0x4f;

        /// <summary>
        /// 不用
        /// </summary>
        public const byte NO_USE = 0x00;

        /// <summary>
        /// 长连接
        /// </summary>
        public const byte LONG_CONN = 0x66;

        /// <summary>
        /// 短连接
        /// </summary>
        public const byte SHORT_CONN = 0x67;

        /// <summary>
        /// 是WEB请求跳转过来的Fet
        /// </summary>
        public const byte WEBCALL = 0x68;

        /// <summary>
        /// 不是WEB请求跳转过来的Fet
        /// </summary>
        public const byte NOT_WEBCALL = 0x69;

        /// <summary>
        /// 是新链接
        /// </summary>
        public const byte NEWCONN = 0x6A;

        /// <summary>
        /// 不是新链接
        /// </summary>
        public const byte NOT_NEWCONN = 0x6B;

        /// <summary>
        /// 加密flag --No
        /// </summary>
        public const byte ENCRYPT_FLAG_NO = 2;
        /// <summary>
        /// 加密flag --Yes
        /// </summary>
        public const byte ENCRYPT_FLAG_YES = 1;

        /// <summary>
        /// 不压缩
        /// </summary>
        public const byte COMPRESS_FLAG_NO = 0;
        /// <summary>
        /// 默认压缩
        /// </summary>
        public const byte COMPRESS_FLAG_DefaultCompress = 1;
        /// <summary>
        /// 最好压缩
        /// </summary>
        public const byte COMPRESS_FLAG_BestCompress = 2;
        /// <summary>
        /// 最快压缩
        /// </summary>
        public const byte COMPRESS_FLAG_BestSpeed = 3;

        /// <summary>
        /// SYNC_YES
        /// </summary>
        public const byte SYNC_YES = 0x01;

        /// <summary>
        /// SYNC_NO
        /// </summary>
        public const byte SYNC_NO = 0x00;

        /// <summary>
        /// BROADCAST_YES
        /// </summary>
        public const byte BROADCAST_YES = 0x01;

        /// <summary>
        /// BROADCAST_NO
        /// </summary>
        public const byte BROADCAST_NO = 0x00;

        /// <summary>
        /// THROWEXCEPTION_YES
        /// </summary>
        public const byte THROWEXCEPTION_YES = 0x01;

        /// <summary>
        /// THROWEXCEPTION_NO
        /// </summary>
        public const byte THROWEXCEPTION_NO = 0x00;

        /// <summary>
        /// MCAST_YES
        /// </summary>
        public const byte MCAST_YES = 0x01;

        /// <summary>
        /// MCAST_NO
        /// </summary>
        public const byte MCAST_NO = 0x00;


        /// <summary>
        /// SUCCESS_YES
        /// </summary>
        public const byte SUCCESS_YES = 0x01;

        /// <summary>
        /// SUCCESS_NO
        /// </summary>
        public const byte SUCCESS_NO = 0x00;


        /// <summary>
        /// REQUEST_YES
        /// </summary>
        public const byte REQUEST_YES = 0x01;

        /// <summary>
        /// REQUEST_NO
        /// </summary>
        public const byte REQUEST_NO = 0x00;

        /// <summary>
        /// 连接可以空闲的时间（单位3秒）
        /// </summary>
        public const byte VALIDLE_SECOND = 0x67;

        /// <summary>
        /// 连接可以空闲的时间（单位3分钟）
        /// </summary>
        public const byte VALIDLE_THIRD = 0x4E;


        /// <summary>  
        /// Request,Response Object Signal
        /// </summary>  
        public const byte TYPE_OBJECT = 0;

        /// <summary>  
        /// Request,Response Event Signal
        /// </summary>  
        public const byte TYPE_EVENT = 1;

        /// <summary>  
        /// Request,Response的Object和EventArg的Data Byte[]类型标识
        /// </summary>  
        public const byte TYPE_BYTES = 2;

        /// <summary>
        /// Byte类型
        /// </summary>
        public const byte TYPE_BYTE = 3;

        /// <summary>
        /// Char类型
        /// </summary>
        public const byte TYPE_CHAR = 4;

        /// <summary>
        /// DateTime类型
        /// </summary>
        public const byte TYPE_DATETIME = 5;

        /// <summary>
        /// DBNull类型
        /// </summary>
        public const byte TYPE_DBNull = 6;

        /// <summary>
        /// Decimal类型
        /// </summary>
        public const byte TYPE_Decimal = 7;

        /// <summary>
        /// DOUBLE类型
        /// </summary>
        public const byte TYPE_DOUBLE = 8;

        /// <summary>
        /// Empty类型
        /// </summary>
        public const byte TYPE_Empty = 9;

        /// <summary>
        /// Int16类型
        /// </summary>
        public const byte TYPE_Int16 = 10;

        /// <summary>
        /// Int32类型
        /// </summary>
        public const byte TYPE_Int32 = 11;

        /// <summary>
        /// Int64类型
        /// </summary>
        public const byte TYPE_Int64 = 12;

        /// <summary>
        /// SByte类型
        /// </summary>
        public const byte TYPE_SByte = 13;

        /// <summary>
        /// Single类型
        /// </summary>
        public const byte TYPE_Single = 14;

        /// <summary>
        /// String类型
        /// </summary>
        public const byte TYPE_String = 15;

        /// <summary>
        /// UInt16类型
        /// </summary>
        public const byte TYPE_UInt16 = 16;

        /// <summary>
        /// UInt32类型
        /// </summary>
        public const byte TYPE_UInt32 = 17;

        /// <summary>
        /// UInt64类型
        /// </summary>
        public const byte TYPE_UInt64 = 18;

        /// <summary>
        /// bool类型
        /// </summary>
        public const byte TYPE_Bool = 19; 

        /// <summary>
        /// UDP数据MTU
        /// </summary>
        public const int MTU = 1492;

        /// <summary>
        /// 用于入站IO接收数据包的Buffer大小
        /// </summary>
        public const int Peedtime = 30;

        /// <summary>  
        /// TCP接收数据的缓存大小
        /// </summary>  
        static public int receiveBufferSize = 2048;

        ////////////////////////////////////////////////////////
        //
        //    Server/Web端共用变量
        //
        ////////////////////////////////////////////////////////

        /// <summary>
        /// 是否在Web Server里面执行
        /// </summary>
        static public bool CallInWebServer = false;

        /// <summary>
        /// Web Server物理路径
        /// </summary>
        static public string WebRootPath = "";

        /// <summary>
        /// 是否将服务容器加载在当前进程
        /// </summary>
        static public bool ServiceContainerInCurProcess = false;

        /// <summary>
        /// 是否是设计时
        /// </summary>
        static public bool designTime = false;

        /// <summary>
        /// 服务装载的服务配置文件
        /// </summary>
        static public string ServiceConfigFile = "/config/services.xml";

        /// <summary>
        /// Null until set by the lookup, by Configuate or by the setter. getAbsolutePath treats
        /// null or empty as "no base" and returns the caller's path unchanged.
        /// </summary>
        private static string baseFilePath;

        /// <summary>
        ///  Server的基础路径
        /// </summary>
        public static string BaseFilePath
        {
            get { return baseFilePath; }
            set { baseFilePath = value; }
        }

        /// <summary>
        /// Web客户端专用，Fet消息队列枚举线程是否可用
        /// </summary>
        static public bool LoadScheduleService = true;

        /// <summary>
        /// Web端的Uri
        /// </summary>
        static public Uri WebUri = null;

        /// <summary>
        /// Web端的虚拟路径
        /// </summary>
        static public string VirtualPath = GetVirtualPath();

        /// <summary>
        /// Web端口
        /// </summary>
        static public int WebPort = GetWebPort();

        /// <summary>
        /// AppDomain实例化数组
        /// </summary>
        public static List<string> WebAppUriList = new List<string>();

        /// <summary>
        /// Static field initialisers run in textual order, so VirtualPath and WebPort are computed
        /// before this instance is built. WebPort is read once, at type initialisation, and never
        /// refreshed.
        /// </summary>
        private static readonly Constants instance = new Constants();
        /// <summary>
        /// 全局唯一Constants实例
        /// </summary>
        public static Constants Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to get an object. The constructor only makes
        /// sure the base directory exists; it does not look the directory up.
        /// </summary>
        private Constants()
        {
            // Returns at once while baseFilePath is still null or blank, so nothing is created
            // until a path has been assigned.
            EnsureBaseFileName();
        }

        /// <summary>
        /// 查找Web端 应用程序配置
        /// </summary>
        private void LookUpWebApplicationConfig()
        {
            try
            {
                string webrootpath = null;
                HttpContext curContext = HttpContext.Current;
                // Outside an ASP.NET request there is no HttpContext. CallInWebServer, WebRootPath
                // and WebUri then keep their defaults.
                if (curContext != null)
                {
                    // lookUpBaseFileName branches on this flag, so this lookup must run first for
                    // the web path to be used.
                    CallInWebServer = true;
                    HttpRequest request = curContext.Request;
                    webrootpath = request.PhysicalApplicationPath;
                    WebRootPath = webrootpath;
                    WebUri = curContext.Request.Url;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        //设置框架级BaseFilepath，靠上一层目录进行匹对，所以要多尝试几次要。
        private void lookUpBaseFileName()
        {
            try
            {
                if (CallInWebServer)
                {
                    baseFilePath = HttpContext.Current.Server.MapPath("~/");
                    // Drops the trailing separator and one more character, so that after the split
                    // the application folder is the last segment. For example, "C:\sites\web\"
                    // becomes "C:\sites\we".
                    baseFilePath = baseFilePath.Remove(baseFilePath.Length - 2);
                    string[] sArray = baseFilePath.Split('\\');
                    string appName = "";
                    // Rejoins every segment except the last. "C:\sites\we" gives "C:\sites", which
                    // becomes "C:\sites\appServer\".
                    for (int i = 0; i < sArray.Length - 1; i++)
                    {
                        if (i != 0)
                        {
                            appName += "\\";
                        }
                        appName += sArray[i];
                    }

                    baseFilePath = appName + "\\appServer\\";
                }


                // If there is no web path, or the computed folder does not exist, this falls back
                // to the parent of the AppDomain base directory.
                if (baseFilePath == null || !Directory.Exists(baseFilePath))
                {
                    baseFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\");
                }
            }
            catch (Exception e)
            {
                // Failures are only written to the console. baseFilePath keeps whatever value it
                // had reached.
                Console.WriteLine(e.Message);
            }
        }

        //确保框架级BaseFilepath目录存在。
        private void EnsureBaseFileName()
        {
            // Null, empty or whitespace means no base path is configured, and there is nothing to
            // ensure.
            if (baseFilePath == null || baseFilePath.Trim().Length <= 0)
            {
                return;
            }

            if (!Directory.Exists(baseFilePath))
            {
                try
                {
                    // A failed creation is swallowed. Callers must not assume the directory exists
                    // afterwards.
                    Directory.CreateDirectory(baseFilePath);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// 获取绝对路径
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns></returns>
        public static string getAbsolutePath(string path)
        {
            // This is plain concatenation with no separator added. The base paths set by the
            // lookup end in a backslash, so path should not start with one.
            if (baseFilePath == null || baseFilePath.Length < 1)
                return path;
            else
                return baseFilePath + path;
        }

        /// <summary>
        /// 外部设置框架级加载路径
        /// </summary>
        /// <param name="path"></param>
        public static void Configuate(string path)
        {
            // Null or non-existent directories are ignored silently, and the previous base path
            // stays in effect.
            if (path != null && Directory.Exists(path))
            {
                baseFilePath = path;
            }
        }

        /// <summary>
        /// 取本地IP
        /// </summary>
        /// <returns></returns>
        public static string GetWebIP()
        {
            //取得本机名  
            string hostname = Dns.GetHostName();
            //通过GetHostEntry获取本机的IP地址主机信息
            IPHostEntry ipEntry = Dns.GetHostEntry(hostname);
            string ipstr = string.Empty;
            // Every IPv4 address overwrites the previous one, so the last IPv4 entry in the list
            // wins. The result is an empty string when the host has only IPv6 addresses.
            for (Int32 i = 0; i < ipEntry.AddressList.Length; i++)
            {
                IPAddress ip = ipEntry.AddressList[i];

                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    ipstr = ip.ToString();
                }
            }

            return ipstr;
        }

        /// <summary>
        /// 取Web端口
        /// </summary>
        /// <returns></returns>
        public static int GetWebPort()
        {
            int port = 0;
            // Returns 0 when no request context is found, for example at startup outside a
            // request.
            if (HttpContext.Current != null)
            {
                HttpContext curContext = HttpContext.Current;
                HttpRequest request = curContext.Request;

                port = request.Url.Port;
            }
            else
            {
                // Fallback for threads where HttpContext.Current is null but a context was stored
                // in the call context under the "Current" key.
                HttpContext curContext = CallContext.GetData("Current") as HttpContext;
                if (curContext != null)
                {
                    HttpRequest request = curContext.Request;

                    port = request.Url.Port;
                }
            }
            return port;
        }
    }
}
