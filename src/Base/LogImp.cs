using System;

namespace CloudAuthentication.Base
{
    /// <summary>
    /// 日志实现类
    /// </summary>
    public partial class LogImp : ILog
    {
        /// <summary>
        /// 格式化字符串
        /// </summary>
        public const string format = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// 名字
        /// </summary>
        private string name;
        /// <summary>
        /// 文件名字
        /// </summary>
        private string filename;

        /// <summary>
        /// 实例化一个日志实现类
        /// </summary>
        /// <param name="name"></param>
        public LogImp(string name)
        {
            // name ends up as the argument. filename stays empty here, so addLogToCache sends
            // entries to LogManager's default cache.
            this.name = "";
            this.filename = "";
            this.name = name;
        }
        /// <summary>
        /// 获取日志Str
        /// </summary>
        /// <param name="style"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private string getLogString(string style, object message)
        {
             
            string timestamp;
            int tid;
            int pid;
            string pname;
            string s2;
            
            // A null message gives a null line, and no timestamp or thread details are gathered.
            if (message == null)
            {
                s2 = null;
            }
            else
            {
                timestamp = DateTime.Now.ToString(format);
                tid = System.Threading.Thread.CurrentThread.ManagedThreadId;
                // This is the AppDomain id and name, not the operating-system process id.
                pid = AppDomain.CurrentDomain.Id;
                pname = AppDomain.CurrentDomain.FriendlyName;
                // Fields are separated by backticks, for example: 2024-01-01
                // 12:00:00.000`[调试]`[Auth]`PID:1`PName:app`TID:5`text.
                s2 = timestamp + "`[" + style + "]`[" + name + "]`PID:" + pid + "`PName:" + pname + "`TID:" + tid + "`" + message;
            }
            return s2;
        }

         /// <summary>
         /// 获取输出字符串
         /// </summary>
         /// <param name="style"></param>
         /// <param name="message"></param>
         /// <returns></returns>
        private string getOutString(string style, string message)
        {
            string timestamp;
            int tid;
            int pid;
            string pname;
            string s2;

            if (message == null)
            {
                s2 = null;
            }
            else
            {
                timestamp = DateTime.Now.ToString(format);
                tid = System.Threading.Thread.CurrentThread.ManagedThreadId;
                pid = AppDomain.CurrentDomain.Id;
                pname = AppDomain.CurrentDomain.FriendlyName;
                // Same layout as getLogString, but without the logger name field.
                s2 = timestamp + "`[" + style + "]`" + "PID:" + pid + "`PName:" + pname + "`TID:" + tid + "`" + message;
            }
            return s2;
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="message"></param>
        public void Success(string message)
        {
            // Null messages are dropped entirely. Nothing reaches the console or the cache.
            if (message != null)
            {
                string text = "成功";

                string str1 = getLogString(text, message);
                bool useconsole = LogManager.useConsoleOut;
                if (useconsole)
                {
                    Printf.SuccessLine(str1);
                }
                addLogToCache(str1);
            }
        }
        /// <summary>
        /// 加载日志缓存
        /// </summary>
        /// <param name="str"></param>
        private void addLogToCache(string str)
        {
            // A blank filename routes to the shared default cache. Otherwise the entry goes to the
            // cache keyed by that file name.
            if (string.IsNullOrWhiteSpace(this.filename))
            {
                LogManager.addLogToCache(str);
            }
            else
            {
                LogManager.addLogToCache(this.filename, str);
            }
        }
        /// <summary>
        /// 获取状态字符串
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private string getStatString(string message)
        {
            string s2;
            if (message == null)
            {
                s2 = null;
                return s2;
            }
            else
            {
                string timestamp = DateTime.Now.ToString(format);
                // Status lines hold only the timestamp, the logger name and the message. There are
                // no process or thread fields.
                string[] s3 = new string[] { timestamp, "`[", this.name, "]`", message };
                s2 = string.Concat(s3);
                return s2;
            }
        }
        /// <summary>
        /// 形成trace字符串
        /// </summary>
        /// <param name="message"></param>
        public void Trace(string message)
        {
            bool flag = message != null;
            if (flag)
            {
                string stat1 = getStatString(message);
                LogManager.addStatToCache(stat1);
            }
        }

        /// <summary>
        /// 调试
        /// </summary>
        /// <param name="message"></param>
        public void Debug(object message)
        {
            if (message != null)
            {
                string str1 = this.getLogString("调试", message);
                bool useconsole = LogManager.useConsoleOut;
                if (useconsole)
                {
                    Console.WriteLine(str1);
                }
                addLogToCache(str1);
            }
        }
        /// <summary>
        /// 调试
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public void Debug(object message, Exception exception)
        {
            if (message != null)
            {
                string text = "调试";
                object s3 = message;
                string s4 = " ";
                object s5;
                // Only the stack trace is appended, not the exception message. With no exception
                // the line ends in a trailing space.
                if (exception == null)
                {
                    s5 = string.Empty;
                }
                else
                {
                    s5 = exception.StackTrace;
                }

                string str1 = this.getLogString(text, s3 + s4 + s5);
                bool useconsole = LogManager.useConsoleOut;
                if (useconsole)
                {
                    Console.WriteLine(str1);
                }
                addLogToCache(str1);
            }
        }

        /// <summary>
        /// 灾难错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public void Fatal(object message, Exception exception)
        {
            if (message != null)
            {
                string text = "灾难";
                object s3 = message;

                object msg;
                if (exception == null)
                {
                    msg = string.Empty;
                }
                else
                {
                    // A null exception yields an empty suffix. A non-null exception adds only its
                    // StackTrace, which is null for an exception that was never thrown.
                    msg = exception.StackTrace;
                }
                string s41 = " ";
                string s4 = s41;
                string str1 = this.getLogString(text, s3 + s4 + msg);
                bool useconsole = LogManager.useConsoleOut;
                if (useconsole)
                {
                    Printf.ErrorLine(str1);
                }
                addLogToCache(str1);
            }
        }


    }
}
