using System;

namespace CloudAuthentication.Base
{
    public partial class LogImp
    {
        /// <summary>
        /// 信息
        /// </summary>
        /// <param name="message"></param>
        public void Info(object message)
        {
            if (message != null)
            {
                string str1 = this.getLogString("信息", message);
                if (LogManager.useConsoleOut)
                {
                    Console.WriteLine(str1);
                }
                addLogToCache(str1);
            }
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="message"></param>
        public void Error(object message)
        {
            Error(message, null);
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public void Error(object message, Exception exception)
        {
            if (message != null)
            {
                // As in Fatal, only the stack trace of the exception is appended.
                object msg = exception == null ? string.Empty : exception.StackTrace;
                string str1 = this.getLogString("错误", message + " " + msg);
                if (LogManager.useConsoleOut)
                {
                    Printf.ErrorLine(str1);
                }
                addLogToCache(str1);
            }
        }
    }
}
