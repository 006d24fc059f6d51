/*
 * Formats log entries for one named logger and hands them to the shared LogManager. Each public
 * method ignores a null message. Otherwise it builds a backtick-separated line with a millisecond
 * timestamp, a severity label, the logger name, the AppDomain id and name, and the managed thread
 * id. When LogManager.useConsoleOut is set it echoes the line to the console, then queues it.
 * Trace builds a shorter status line and sends it to LogManager.addStatToCache. The private
 * filename chooses whether addLogToCache targets LogManager's default cache or a per-file one.
 */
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
            // An empty filename makes addLogToCache use the single-argument LogManager overload,
            // which takes no file name.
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
            string line;
            
            // A null message gives a null line. The public callers test for null before calling,
            // so they never queue a null.
            if (message == null)
            {
                line = null;
            }
            else
            {
                timestamp = DateTime.Now.ToString(format);
                tid = System.Threading.Thread.CurrentThread.ManagedThreadId;
                // The PID field holds the current AppDomain's id, not the operating-system process
                // id.
                pid = AppDomain.CurrentDomain.Id;
                pname = AppDomain.CurrentDomain.FriendlyName;
                // With style "调试", name "Auth" and message "x", the line reads
                // timestamp`[调试]`[Auth]`PID:1`PName:app.exe`TID:5`x, where the PID, name and TID
                // values are example numbers.
                line = timestamp + "`[" + style + "]`[" + name + "]`PID:" + pid + "`PName:" + pname + "`TID:" + tid + "`" + message;
            }
            return line;
        }

         /// <summary>
         /// 获取输出字符串
         /// </summary>
         /// <param name="style"></param>
         /// <param name="message"></param>
         /// <returns></returns>
        private string getOutString(string style, string message)
        {
            // Same layout as getLogString but without the [name] field, and the message must
            // already be a string.
            string timestamp;
            int tid;
            int pid;
            string pname;
            string line;

            if (message == null)
            {
                line = null;
            }
            else
            {
                timestamp = DateTime.Now.ToString(format);
                tid = System.Threading.Thread.CurrentThread.ManagedThreadId;
                pid = AppDomain.CurrentDomain.Id;
                pname = AppDomain.CurrentDomain.FriendlyName;
                line = timestamp + "`[" + style + "]`" + "PID:" + pid + "`PName:" + pname + "`TID:" + tid + "`" + message;
            }
            return line;
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="message"></param>
        public void Success(string message)
        {
            if (message != null)
            {
                string line = getLogString("成功", message);
                // The console echo uses Printf.SuccessLine, while Debug uses plain
                // Console.WriteLine. The line is cached whether or not it is echoed.
                if (LogManager.useConsoleOut)
                {
                    Printf.SuccessLine(line);
                }
                addLogToCache(line);
            }
        }
        /// <summary>
        /// 加载日志缓存
        /// </summary>
        /// <param name="str"></param>
        private void addLogToCache(string str)
        {
            // Whitespace counts as no file name, so "  " routes to the default cache just like "".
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
            if (message == null)
            {
                return null;
            }
            else
            {
                string timestamp = DateTime.Now.ToString(format);
                // Status lines carry only the timestamp, the logger name and the message: no
                // severity, AppDomain or thread fields.
                return string.Concat(timestamp, "`[", this.name, "]`", message);
            }
        }
        /// <summary>
        /// 形成trace字符串
        /// </summary>
        /// <param name="message"></param>
        public void Trace(string message)
        {
            if (message != null)
            {
                // Trace lines go to the separate status cache, never through addLogToCache or the
                // console.
                LogManager.addStatToCache(getStatString(message));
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
                string line = this.getLogString("调试", message);
                if (LogManager.useConsoleOut)
                {
                    Console.WriteLine(line);
                }
                addLogToCache(line);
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
                string stackTrace;
                // A null exception leaves the line as the message followed by one trailing space.
                if (exception == null)
                {
                    stackTrace = string.Empty;
                }
                else
                {
                    stackTrace = exception.StackTrace;
                }

                // The stack trace is appended to the message text rather than put in a field of
                // its own. The message object is turned into a string by concatenation.
                string line = this.getLogString("调试", message + " " + stackTrace);
                if (LogManager.useConsoleOut)
                {
                    Console.WriteLine(line);
                }
                addLogToCache(line);
            }
        }

        /// <summary>
        /// 灾难错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public void Fatal(object message, Exception exception)
        {
            // Only the message is null-checked. A null exception still produces a logged line.
            if (message != null)
            {
                string stackTrace;
                if (exception == null)
                {
                    stackTrace = string.Empty;
                }
                else
                {
                    stackTrace = exception.StackTrace;
                }
                string line = this.getLogString("灾难", message + " " + stackTrace);
                if (LogManager.useConsoleOut)
                {
                    // Fatal lines are echoed through Printf.ErrorLine, the same path the "灾难"
                    // label would suggest for errors.
                    Printf.ErrorLine(line);
                }
                addLogToCache(line);
            }
        }


    }
}
