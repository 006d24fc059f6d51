/*
 * Static entry points that forward messages to one shared LogImp, flattening lists of strings for
 * error logging.
 */
using System;
using System.Collections.Generic;

namespace CloudAuthentication.Base
{
    /// <summary>
    /// 日志适配器
    /// </summary>
    public static class LoggerAdapter
    {
        /// <summary>
        /// Created once with the type, so all callers share this LogImp.
        /// </summary>
        private static readonly LogImp log = new LogImp("CloudAuthentication");

        /// <summary>
        /// 信息
        /// </summary>
        /// <param name="message"></param>
        public static void Info(string message)
        {
            log.Info(message);
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="message"></param>
        public static void Error(string message)
        {
            log.Error(message);
        }

        /// <summary>
        /// 错误
        /// </summary>
        /// <param name="message">字符串，或BusinessException.Variables</param>
        /// <param name="exception"></param>
        public static void Error(object message, Exception exception)
        {
            // A list such as ["url", "timed out"] becomes "url, timed out"; a string is not
            // IEnumerable<string>, so it and other objects pass unchanged.
            IEnumerable<string> variables = message as IEnumerable<string>;
            log.Error(variables == null ? message : string.Join(", ", variables), exception);
        }
    }
}
