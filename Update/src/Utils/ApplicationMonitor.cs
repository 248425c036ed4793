/*
 * Finds, stops and starts processes of the updated application by process name, which is the
 * executable name without ".exe". IsRunning checks for a main window before KillProg ends every
 * matching process. StartProg relaunches the executable from a given folder with the "updateRun"
 * argument, which StartUpdate does on each exit path.
 */
using System;

namespace Update.Utils
{
    using System.Runtime.InteropServices;
    using System.Diagnostics;
    class ApplicationMonitor
    {
        /// <summary>
        /// Win32 PostMessage from user32.dll, which queues a message to a window's thread and
        /// returns without waiting for it to be handled.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        /// <summary>
        /// 确定该进程是否正在运行
        /// </summary>
        /// <param name="processName">进程名称</param>
        /// <returns></returns>
        internal static bool IsProgExists(string processName)
        {
            bool value = false;
            Process[] p = Process.GetProcessesByName(processName);
            if (p.Length > 0)
            {
                value = true;
            }
            return value;
        }
        /// <summary>
        /// 判断进程是否在前台运行
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        internal static bool IsRunning(string processName)
        {
            bool value = false;
            var processarray = Process.GetProcessesByName(processName);
            if (processarray.Length > 0)
            {
                // Only the first matching process is checked, so a process without a main window,
                // such as a hidden one, gives false even though it exists.
                IntPtr windowHandle = processarray[0].MainWindowHandle;
                if (windowHandle != IntPtr.Zero)
                {
                    value = true;
                }
            }
            return value;
        }
        internal static void KillProg(string processName)
        {
            Process[] processarray = Process.GetProcessesByName(processName);
            foreach (var item in processarray)
            {
                // Sends a close message to the main window first and falls back to Kill only if
                // the process hasn't exited within 5 seconds; Close then releases the Process
                // handle.
                item.CloseMainWindow();
                if (!item.WaitForExit(5000))
                {
                    item.Kill();
                    item.WaitForExit(5000);
                }
                item.Close();
            }
        }
        internal static bool StartProg(string applicationpath, string processName)
        {
            bool value = false;
            // For example, folder C:\App and name Foo give C:\App\Foo.exe; a failure to start is
            // logged and returned as false.
            string path = System.IO.Path.Combine(applicationpath, processName + ".exe");
                try
                {
                    ProcessStartInfo startinfo = new ProcessStartInfo(path);
                    Process p = new Process();
                    p.StartInfo = startinfo;
                    p.StartInfo.WorkingDirectory = applicationpath;
                    p.StartInfo.Verb = "Open";
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.Arguments = "updateRun";
                    p.Start();
                    value = true;
                }
                catch (Exception ex)
                {
                    Log.WriteLog(LogType.Error, ex.ToString());
                }
            
            return value;
        }
    }
}
