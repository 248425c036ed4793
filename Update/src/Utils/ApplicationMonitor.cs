using System;

namespace Update.Utils
{
    using System.Runtime.InteropServices;
    using System.Diagnostics;
    class ApplicationMonitor
    {
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        /// <summary>
        /// 确定该进程是否正在运行
        /// </summary>
        /// <param name="processorname">进程名称</param>
        /// <returns></returns>
        internal static bool IsProgExists(string processorname)
        {
            bool value = false;
            Process[] p = Process.GetProcessesByName(processorname);
            if (p.Length > 0)
            {
                value = true;
            }
            return value;
        }
        /// <summary>
        /// 判断进程是否在前台运行
        /// </summary>
        /// <param name="processorname"></param>
        /// <returns></returns>
        internal static bool IsRunning(string processorname)
        {
            bool value = false;
            var processarray = Process.GetProcessesByName(processorname);
            if (processarray.Length > 0)
            {
                IntPtr windowhandler = processarray[0].MainWindowHandle;
                if (windowhandler != IntPtr.Zero)
                {
                    value = true;
                }
            }
            return value;
        }
        internal static void KillProg(string processorname)
        {
            Process[] processarray = Process.GetProcessesByName(processorname);
            foreach (var item in processarray)
            {
                item.CloseMainWindow();
                if (!item.WaitForExit(5000))
                {
                    item.Kill();
                    item.WaitForExit(5000);
                }
                item.Close();
            }
        }
        internal static bool StartProg(string applicationpath, string processorname)
        {
            bool value = false;
            string path = System.IO.Path.Combine(applicationpath, processorname + ".exe");
                try
                {
                    ProcessStartInfo startinfo = new ProcessStartInfo(path);
                    Process p = new Process();
                    p.StartInfo = startinfo;
                    p.StartInfo.WorkingDirectory = (applicationpath);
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
