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
                string line = this.getLogString("信息", message);
                if (LogManager.useConsoleOut)
                {
                    Console.WriteLine(line);
                }
                addLogToCache(line);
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
                string stackTrace = exception == null ? string.Empty : exception.StackTrace;
                string line = this.getLogString("错误", message + " " + stackTrace);
                if (LogManager.useConsoleOut)
                {
                    Printf.ErrorLine(line);
                }
                addLogToCache(line);
            }
        }
    }
}
