using Privilge.IntegrateEvritraID;
using System;
using System.Collections.Generic;

namespace Privilge.App
{
    public static class Program
    {
        public static AvatarHelper avatarhelper = new AvatarHelper();

        /// <summary>
        /// The tab, and the URL or privilege in it, that this launch opens; null for none.
        /// </summary>
        public static StartArgs LaunchArgs;

        public static bool Sign_in;

        public static bool Bind;

        [STAThread]
        public static void Main(string[] args)
        {
            // ShowWin reads args[0] before any count check.
            List<string> list = new List<string>(args);
            if (list.Count == 0)
            {
                list.Add(string.Empty);
            }
            App app = new App();
            if (PreLaunch.ShowWin(list, app) || LaunchArgs != null)
            {
                app.Run(new MainWindow());
            }
        }
    }

    public class StartArgs
    {
        public int PrivilegeID { get; set; }

        public string TabItemName { get; set; }

        public string URL { get; set; }
    }
}
