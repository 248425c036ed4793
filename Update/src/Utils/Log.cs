/*
 * Same append-only pattern for the updater, one line per call to Update.log beside the program.
 */
using System;

namespace Update.Utils
{
    using System.IO;
    class Log
    {
        private static readonly object locker = new object();
        private static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update.log");
        /// <summary>
        /// 写日志：在程序目录下的日志文件中追加一行，带时间与类型
        /// </summary>
        internal static void WriteLog(LogType type, string message)
        {
            // Failures such as a locked file are dropped, so a logging problem never stops the
            // update.
            try
            {
                lock (locker)
                {
                    // type is written through its ToString inside brackets, followed by the
                    // message and a newline.
                    File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
