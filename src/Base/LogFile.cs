/*
 * Holds the state of one log file: its name, a flag saying writing may go on, and a thread-safe
 * queue of pending lines.
 */
using System.Collections.Concurrent;

namespace CloudAuthentication.Base
{
    /// <summary>
    /// 日志存储类
    /// </summary>
    public class LogFile
    {
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public string filename;

        /// <summary>
        /// 线程是否可用
        /// </summary>
        public volatile bool CanWriteLog;
         /// <summary>
        /// 安全队列
        /// </summary>
        public volatile ConcurrentQueue<string> safeQueue;

        /// <summary>
        /// Starts with an empty queue and with writing enabled.
        /// </summary>
        public LogFile()
        {
            ConcurrentQueue<string> queue = new ConcurrentQueue<string>();
            this.safeQueue = queue;
            this.CanWriteLog = true;
        }
    }
}
