/*
 * Log and Info both hand a level tag and the text to Write, which appends under one shared lock
 * and swallows any I/O failure, so logging never throws to its caller.
 */
using System;
using System.IO;

namespace Privilge.App
{
    /// <summary>
    /// Appends dated lines to EvritraPrivilege.log in the program's folder.
    /// </summary>
    public static class LogHelper
    {
        private static readonly object locker = new object();
        private static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EvritraPrivilege.log");

        public static void Log(Exception ex)
        {
            Write("Error", ex.ToString());
        }

        public static void Info(string message)
        {
            Write("Info", message);
        }

        private static void Write(string type, string message)
        {
            try
            {
                lock (locker)
                {
                    // Each line reads "yyyy-MM-dd HH:mm:ss [Error] text"; for Log, the exception's
                    // ToString also carries its stack trace.
                    File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
