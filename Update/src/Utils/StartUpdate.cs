/*
 * A WPF update window that runs the whole update on a background thread as soon as it is
 * constructed. It stops the running application if that has a main window, reads the file list,
 * download URL and version from UpdateFile.xml in a temp folder, and passes them to
 * Updatefile.StartUpdate with a progress callback. Every outcome ends by relaunching the
 * application and closing the window: an empty list, a missing URL, a failed update, success or an
 * exception. The worker thread reaches the window only through Dispatcher calls, because WPF
 * elements belong to the UI thread.
 */
using PriviligeUpdateAPP.ViewModel;
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using System.IO;
using System.ComponentModel;
using Update.Business;
namespace Update.Utils
{
    /// <summary>
    ///Startupdate.xaml 的交互逻辑
    /// </summary>
    public partial class StartUpdate : Window
    {
        private string processName;
        private int filesNumber;
        private string appStartPath;
        private bool UpdateStatus;
        /// <summary>
        /// Forwarded unchanged to Updatefile.StartUpdate.
        /// </summary>
        public bool IsUpdateTecentFile;
        public bool IsRunPackage;
        /// <summary>
        /// Ends with a backslash because file names are appended by plain concatenation, e.g.
        /// TempPath + "UpdateFile.xml".
        /// </summary>
        private string TempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp\\EvritraPrivilege\\");
        private string SilentInstallArgument = "/launch";
        private DispatcherTimer updateTimer;
        private StartUpdateVM stUpdateVm;
        public StartUpdate()
        {
            InitializeComponent();
            Log.WriteLog(LogType.Error, "have enter contructor");
            stUpdateVm = new StartUpdateVM();
            this.DataContext = stUpdateVm;
            stUpdateVm.Information = "正在更新";
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(StartUpdate_MouseLeftButtonDown);
            // Progress and version text stay hidden until UpdateStatusValue shows them, once an
            // update is actually going to run.
            this.ProcessInfo.Visibility = System.Windows.Visibility.Hidden;
            this.VersionInfo.Visibility = System.Windows.Visibility.Hidden;
            this.processName = "EvritraPrivilege";
            this.appStartPath = System.Windows.Forms.Application.StartupPath;

            updateTimer = new DispatcherTimer();
            updateTimer.Interval = new TimeSpan(0, 0, 3);
            updateTimer.Tick += new EventHandler(updateTimer_Tick);
            Log.WriteLog(LogType.Error, "have start update thread");
            // A background thread lets the constructor return so the window can appear, and it
            // doesn't keep the process alive after the window closes.
            Thread t = new Thread(ExecuteUpdate) { IsBackground = true };
            t.Start();
        }

        void updateTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before a run starts, so one tick yields one update thread
            // rather than one every three seconds.
            updateTimer.Stop();
            Log.WriteLog(LogType.Error, "Have enter WindowLoaded fun");
            Thread t = new Thread(ExecuteUpdate) { IsBackground = true };
            t.Start();
            Log.WriteLog(LogType.Error, "Have exite WindowLoaded fun");
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        /// <summary>
        /// 进入更新函数
        /// </summary>
        private void ExecuteUpdate()
        {
            try
            {
                Log.WriteLog(LogType.Error, "have enter excectupdate");
                //kill 处于激活状态的进程通过发送消息来关闭进程
                if (ApplicationMonitor.IsRunning(processName))
                {
                    ApplicationMonitor.KillProg(processName);
                }
              
                var updateFilePath = TempPath + "UpdateFile.xml";
                Dictionary<string, string> dict = XmlFileDeal.GetAllFileName(updateFilePath);
                string url = XmlFileDeal.GetDownloadUrl(updateFilePath);
                string versionNum = XmlFileDeal.GetVersionNum(updateFilePath);
                // GetAllFileName returns an empty dictionary both for an empty list and for a
                // missing or malformed file, so all of these simply relaunch the application.
                if (dict.Count == 0)
                {
                    Log.WriteLog(LogType.Error, updateFilePath);
                    ApplicationMonitor.StartProg(this.appStartPath, this.processName);
                    // Close must run on the UI thread, and Invoke blocks this worker until the
                    // window has handled it.
                    this.Dispatcher.Invoke(() => { this.Close(); });
                }
                else if (string.IsNullOrEmpty(url))
                {
                    Log.WriteLog(LogType.Error, "invalid update url!");
                    ApplicationMonitor.StartProg(this.appStartPath, this.processName);
                    this.Dispatcher.Invoke(() => { this.Close(); });
                }
                else
                {
                    Log.WriteLog(LogType.Error, "enter start update fun");
                    // The file count is kept for UpdatingProgressBar, which divides by it.
                    filesNumber = dict.Count;
                    this.UpdateStatusValue(filesNumber, versionNum);
                    //开始下载文件
                    string error;
                    bool updateStatus = Update.Business.Updatefile.StartUpdate(url, dict,this.UpdatingProgressBar,out error,this.IsUpdateTecentFile);
                    Log.WriteLog(LogType.Error, "update package file exite");
                    if (updateStatus==false)
                    {
                        string message = error;
                        if (string.IsNullOrEmpty(message))
                        {
                            message = "更新失败，请下次更新";
                        }
                        //结束启动进程
                        ApplicationMonitor.StartProg(this.appStartPath, this.processName);
                        this.Dispatcher.Invoke(() => { this.Close(); });
                    }
                    else
                    {
                       
                        // On success, relaunching and closing are queued at Background priority,
                        // so progress updates already posted at Normal priority run first.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { this.ExecuteAfterUpdate(); }));
                    }
                    
                }
            }
            catch (System.Exception ex)
            {
                Log.WriteLog(LogType.Error, ex.ToString());
                ApplicationMonitor.StartProg(this.appStartPath, this.processName);
                this.Dispatcher.Invoke(() => { this.Close(); });
            }
        }

        /// <summary>
        /// 更新后执行的函数
        /// </summary>
        private void ExecuteAfterUpdate()
        {
            UpdateStatus = true;
            //启动进程
            ApplicationMonitor.StartProg(this.appStartPath, this.processName);
            Close();
        }

        private void StartUpdate_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove requires the left button to be pressed, hence the check.
                this.DragMove();
            }
        }

        private void MinimizeWindow(object sender, System.Windows.RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        } 
       
        private void CloseWindow(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void UpdatingProgressBar(int p)
        {
            try
            {
                // This is called from the download thread, so the update is posted to the UI
                // thread. The bar gets the raw value p, while the text divides it by filesNumber:
                // p of 60 with 3 files shows 20%.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<int>((pp) =>
                {
                    int percent = (int)(pp * 1.0 / filesNumber);
                    this.stUpdateVm.ProgressBarValue = p;
                    this.stUpdateVm.ProcessInfo = string.Format("下载进度{0}%", percent);
                }), p);
            }
            catch (Exception ex)
            {
                Log.WriteLog(LogType.Error,ex.ToString());
            }
        }
        private void UpdateStatusValue(int value,string version)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.ProcessInfo.Visibility = System.Windows.Visibility.Visible;
                this.Information.Visibility = System.Windows.Visibility.Visible;
                this.VersionInfo.Visibility = System.Windows.Visibility.Visible;
                this.stUpdateVm.VersionInfo = "版本: " + version;       
            }));
        }
          private void Window_Loaded(object sender, RoutedEventArgs e)
        { 
        }
    }
}
