/*
 * Buffers log lines in memory, one queue per file, and a background thread appends each queue's
 * lines to its file under Constants.BaseFilePath about every 200 ms. Callers only enqueue, so
 * logging never waits on disk. ProcessExit and DomainUnload flush what is left, and writeLock
 * keeps these flushes and the writer thread from running WriteAll at the same time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CloudAuthentication.Base
{
    /// <summary>
    /// 日志管理：日志行先进入队列，由写线程写入Constants.BaseFilePath下的文件
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// 是否同时输出到控制台
        /// </summary>
        public static bool useConsoleOut = false;

        private static readonly LogFile defaultLog = new LogFile { filename = "CloudAuthentication.log" };

        private static readonly LogFile statLog = new LogFile { filename = "CloudAuthentication.stat.log" };

        /// <summary>
        /// Created on first use of a file name and never removed, so each name is flushed on every
        /// pass.
        /// </summary>
        private static readonly ConcurrentDictionary<string, LogFile> namedLogs = new ConcurrentDictionary<string, LogFile>();

        private static readonly object writeLock = new object();

        static LogManager()
        {
            // Started by the static constructor, so the writer runs from the first use of
            // LogManager on.
            new Thread(() =>
            {
                while (true)
                {
                    WriteAll();
                    Thread.Sleep(200);
                }
            }) { IsBackground = true, Name = "LogManager" }.Start();
            // The writer is a background thread, so whatever is still queued is written at exit.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => WriteAll();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => WriteAll();
        }

        /// <summary>
        /// 加入默认日志
        /// </summary>
        /// <param name="line"></param>
        public static void addLogToCache(string line)
        {
            defaultLog.safeQueue.Enqueue(line);
        }

        /// <summary>
        /// 加入指定文件的日志
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="line"></param>
        public static void addLogToCache(string fileName, string line)
        {
            // Under a race GetOrAdd may build a spare LogFile, but only one is stored, so lines
            // for one name always share a queue.
            namedLogs.GetOrAdd(fileName, name => new LogFile { filename = name }).safeQueue.Enqueue(line);
        }

        /// <summary>
        /// 加入状态日志
        /// </summary>
        /// <param name="line"></param>
        public static void addStatToCache(string line)
        {
            statLog.safeQueue.Enqueue(line);
        }

        private static void WriteAll()
        {
            lock (writeLock)
            {
                Write(defaultLog);
                Write(statLog);
                foreach (LogFile log in namedLogs.Values)
                {
                    Write(log);
                }
            }
        }

        private static void Write(LogFile log)
        {
            List<string> lines = new List<string>();
            string line;
            // Takes only what is queued now; lines added during the append wait for the next pass.
            while (log.safeQueue.TryDequeue(out line))
            {
                lines.Add(line);
            }
            if (lines.Count == 0)
            {
                return;
            }
            try
            {
                // With BaseFilePath null, Path.Combine("", name) yields the bare name, so the file
                // lands in the current directory.
                File.AppendAllLines(Path.Combine(Constants.BaseFilePath ?? "", log.filename), lines);
            }
            catch (Exception e)
            {
                // Logging must never break the caller; the lines are dropped.
                Console.WriteLine(e.Message);
            }
        }
    }
}
