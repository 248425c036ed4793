/*
 * Builds the main window: it loads the tab list from tabs.json in the program folder and binds it
 * to the tab control. When the launch supplied arguments, it selects the tab they name and can
 * replace that tab's URL first.
 */
using Privilge.App.Model;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Privilge.App
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Points at the most recently constructed window.
        /// </summary>
        public static MainWindow Instance;

        /// <summary>
        /// The program's folder, ending with a separator.
        /// </summary>
        public string LocalPath { get; } = AppDomain.CurrentDomain.BaseDirectory;

        public MainWindow()
        {
            Instance = this;
            InitializeComponent();
            List<TitleTagInfo> tabList = new TabManager().LoadData(LocalPath + "tabs.json", true);
            Tabs.ItemsSource = tabList;
            if (Program.LaunchArgs != null)
            {
                // The match is by exact, case-sensitive MenuTitle and takes the first hit; with no
                // hit, the selection and URLs stay as loaded.
                TitleTagInfo tab = tabList.Find(t => t.MenuTitle == Program.LaunchArgs.TabItemName);
                if (tab != null)
                {
                    // An empty or null URL keeps the tab's own address.
                    if (!string.IsNullOrEmpty(Program.LaunchArgs.URL))
                    {
                        tab.Url = Program.LaunchArgs.URL;
                    }
                    Tabs.SelectedItem = tab;
                }
            }
        }
    }
}
