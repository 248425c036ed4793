/*
 * Interprets the startup arguments into a returned flag plus launch settings on Program
 * (LaunchArgs, Sign_in, Bind), and records a tracking event for most recognised forms. In the
 * single "hide" argument case it fetches a pushed message, stores its fields under the current
 * user's registry and blanks the ReadTime marker. A later single "messagecenter" launch reads
 * those stored values back, opens the stored target once and stamps ReadTime, so the target opens
 * only on the first such launch after each new message. TabManager reads a JSON tab file into
 * TitleTagInfo items sorted by Index and builds icon brushes from files or packaged resources.
 */
using Microsoft.Win32;
using Privilge.App.Model;
using Privilge.IntegrateEvritraID;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Privilge.App
{
    public class PreLaunch
    {
        /// <summary>
        /// Arguments are matched by substring of the lower-cased text, and earlier tests win, so
        /// "-from:widget" matches ":widget", and a single argument containing both "hide" and
        /// "messagecenter" takes the hide path. args[0] is read before any count check, so the list
        /// must hold at least one element. With two arguments the result is always false. With
        /// three it is true only when args[2] names the widget or pcmanager source but no valid id
        /// or URL is parsed. More than three arguments, or blank ones, give false.
        /// </summary>
        public static bool ShowWin(List<string> args, App app)
        {
            bool showMain = false;

            // Every branch that calls TrackEvent runs after this initialisation; the hide path
            // neither initialises the helper nor tracks anything.
            if (args[0].ToLower().IndexOf("hide") <= -1)
            {
                Program.avatarhelper.Initiailize(IntPtr.Zero);
            }

            if (args.Count < 2)
            {
                if (args[0].ToLower().IndexOf("hide") > -1)
                {
                    Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Evritra\\pcmanager\\", "EvritraInstallPath", null);

                    string cmd = "EvneRa.exe -from:messagecenter";

                    // timestamp
                    TimeSpan ts = DateTime.UtcNow.AddDays(1) - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    // The default expiry is one day from now in whole Unix seconds; for example, a
                    // current time of 1,000,000 s gives 1,086,400.
                    long expired = Convert.ToInt64(ts.TotalSeconds);

                    // GetNewItemV2 runs between fetching and disposing the IntegrateID instance;
                    // an exception from these three calls is outside the try below and leaves
                    // ShowWin.
                    IntegrateID.GetInstance().GetEvritraIDBriefly();
                    var item = API.GetNewItemV2();
                    IntegrateID.GetInstance().dispose();
                    if (item != null)
                    {
                        try
                        {
                            // Set first so that every early return and any caught exception below
                            // still yield true.
                            showMain = true;
                            string registeKeyPrivilegeID = GetRegKeyValue("PrivilegeID");
                            string registeKeyMsgId = GetRegKeyValue("MsgId");
                            string registeKeyPrivilegeName = GetRegKeyValue("PrivilegeName");
                            string registeKeyTabTitle = GetRegKeyValue("TabTitle");
                            string registeKeyUrl = GetRegKeyValue("Url");
                            string registeKeyReadTime = GetRegKeyValue("ReadTime");

                            //MsgId为空时，不更新通知消息
                            if (string.IsNullOrEmpty(item.MsgId))
                            {
                                return showMain;
                            }

                            //非新消息，不再推送
                            if (item.MsgId.Equals(registeKeyMsgId) && !string.IsNullOrEmpty(registeKeyReadTime))
                            {
                                return showMain;
                            }

                            // An Expired of DateTime.MinValue keeps the one-day default; any later
                            // value replaces it with that moment in Unix seconds.
                            if (item.Expired > DateTime.MinValue)
                            {
                                expired = Convert.ToInt64((item.Expired - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
                            }

                            //“活动”通知消息为空时，不更新通知消息
                            if (string.IsNullOrEmpty(item.PrivilegeName) && string.IsNullOrEmpty(item.CustomMessage))
                            {
                                return showMain;
                            }

                            //保存过期时间
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\MessageCenter\\privilege\\", "Expired", expired, RegistryValueKind.DWord);
                            // Expiry is written to both the message-center key and the per-user
                            // key; the values written to the second key are the ones
                            // GetRegKeyValue and the messagecenter branch read back.
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvneRa\\", "Expired", expired, RegistryValueKind.DWord);
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvneRa\\", "PrivilegeID", item.PrivilegeID);
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvneRa\\", "MsgId", item.MsgId);
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvneRa\\", "PrivilegeName", item.PrivilegeName);

                            //设置Home页特权通知消息
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\pcmanager\\home\\Privilege", "MessageTitle", item.PrivilegeName);

                            //设置Message页通知消息
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvneRa\\", "CustomMessage", item.CustomMessage);
                            // The message-center title prefers CustomMessage and falls back to
                            // PrivilegeName, while the Home title above always uses PrivilegeName.
                            if (!string.IsNullOrEmpty(item.CustomMessage))
                            {
                                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\MessageCenter\\privilege\\", "MessageTitle", item.CustomMessage);
                            }
                            else
                            {
                                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\MessageCenter\\privilege\\", "MessageTitle", item.PrivilegeName);
                            }
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvneRa\\", "TabTitle", item.TabTitle);
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\EvneRa\\", "Url", item.Url);
                            // The stored command's argument lower-cases to text containing
                            // "messagecenter" and none of "hide", ":pcmanager", ":widget" or
                            // ":welcomepage". Passed back as a single argument, it therefore
                            // reaches the messagecenter branch.
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Evritra\\PCManager\\MessageCenter\\privilege\\", "Command", cmd);

                            //Item不为空，清空ReadTime，点击icon启动时直接跳转到消息通知中心
                            ClearReadTime(); 
                        }
                        catch (Exception e)
                        {
                            // A failure partway leaves showMain true and may leave only some of
                            // the values above written.
                            LogHelper.Log(e);
                        }
                    }
                    else
                    {
                        LogHelper.Info("获取消息推送为Null");
                        // A null item returns true without touching the registry.
                        showMain = true;
                    }
                }
                else if (args[0].ToLower().IndexOf(":pcmanager") > -1)
                {
                    // These three single-argument sources only record an event and return false;
                    // no LaunchArgs is set.
                    showMain = false;
                    Program.avatarhelper.TrackEvent("特权客户端", "P0015");
                }
                else if (args[0].ToLower().IndexOf(":widget") > -1)
                {
                    showMain = false;
                    Program.avatarhelper.TrackEvent("特权客户端", "P0016");
                }
                else if (args[0].ToLower().IndexOf(":welcomepage") > -1)
                {
                    showMain = false;
                    Program.avatarhelper.TrackEvent("特权客户端", "P0021");
                }
                else if (args[0].ToLower().IndexOf("messagecenter") > -1)
                {
                    try
                    {
                        // ReadTime acts as a read marker. While it is empty, the stored target is
                        // opened once, with URL plus tab title taking precedence over PrivilegeID.
                        // ReadTime is then stamped, so later launches just return true.
                        showMain = true;
                        string registeKeyPrivilegeID = GetRegKeyValue("PrivilegeID");
                        string registeKeyPrivilegeName = GetRegKeyValue("PrivilegeName");
                        string registeKeyTabTitle = GetRegKeyValue("TabTitle");
                        string registeKeyUrl = GetRegKeyValue("Url");
                        string registeKeyReadTime = GetRegKeyValue("ReadTime");
                        if (string.IsNullOrEmpty(registeKeyReadTime))
                        {
                            // 如果URL和TabTitle不为空，则打开URL
                            if (!string.IsNullOrEmpty(registeKeyTabTitle) && !string.IsNullOrEmpty(registeKeyUrl))
                            {
                                Program.LaunchArgs = new StartArgs();
                                Program.LaunchArgs.TabItemName = registeKeyTabTitle;
                                Program.LaunchArgs.URL = registeKeyUrl;
                                showMain = false;
                            }
                            // 否则PrivilegeID不为空时，则打开PrivilegeID
                            else if (!string.IsNullOrEmpty(registeKeyPrivilegeID))
                            {
                                Program.LaunchArgs = new StartArgs();
                                // A non-numeric stored PrivilegeID throws here and the catch logs
                                // it. Program.LaunchArgs has already been replaced by an empty
                                // StartArgs, showMain stays true, and ReadTime is not stamped.
                                Program.LaunchArgs.PrivilegeID = Convert.ToInt32(registeKeyPrivilegeID);
                                Program.LaunchArgs.TabItemName = registeKeyTabTitle;
                                showMain = false;
                            }
                            // 在注册表内存ReadTime的键，如果该键存在，说明已读，点击通知不跳转
                            CreateRegisteKey("ReadTime");
                        }

                        // Tracking runs whether or not the marker was set, choosing URL over
                        // PrivilegeID in the same order as above; with neither stored, nothing is
                        // tracked.
                        List<MyTuple> MyTupleList = new List<MyTuple>();
                        MyTupleList.Add(new MyTuple() { Item1 = "pctype", Item2 = SystemInfo.GetMachineType() });
                        MyTupleList.Add(new MyTuple() { Item1 = "lenovoid", Item2 = Session.Instance.Lenovoid });
                        MyTupleList.Add(new MyTuple() { Item1 = "channel", Item2 = "pcmanager" });
                        // URL非空，TabTitle非空
                        if (!string.IsNullOrEmpty(registeKeyTabTitle) && !string.IsNullOrEmpty(registeKeyUrl))
                        {
                            MyTupleList.Add(new MyTuple() { Item1 = "ActivityURL", Item2 = registeKeyUrl });
                            Program.avatarhelper.TrackEvent("特权客户端", "P0017", MyTupleList);
                        }
                        else if (!string.IsNullOrEmpty(registeKeyPrivilegeID))
                        {
                            MyTupleList.Add(new MyTuple() { Item1 = "privilegeid", Item2 = registeKeyPrivilegeID });
                            Program.avatarhelper.TrackEvent("特权客户端", "P0018", MyTupleList);
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.Log(e);
                    }
                }
                else
                {
                    showMain = true;
                }
            }
            else if ((args.Count == 2) && !string.IsNullOrEmpty(args[0]) && !string.IsNullOrEmpty(args[1]))
            {
                // The Trim checks reject arguments made only of whitespace, which IsNullOrEmpty
                // lets through.
                if (args[0].Trim().Length > 0 && args[1].Trim().Length > 0)
                {
                    //签到
                    if ((args[0].ToLower().IndexOf("sign_in") > -1) &&
                        (args[1].ToLower().IndexOf(":widget") > -1))
                    {
                        // The sign_in and bind tests are independent, so arguments matching both
                        // set both flags; any other pair leaves the result false.
                        showMain = false;
                        Program.Sign_in = true;
                        Program.avatarhelper.TrackEvent("特权客户端", "P0014");
                    }
                    //指纹绑定区分特权客户端与Lenovo PCManager
                    if ((args[0].ToLower().IndexOf("bind") > -1) && (args[1].ToLower().IndexOf(":pcmanager") > -1))
                    {
                        showMain = false;
                        Program.Bind = true;
                        Program.avatarhelper.TrackEvent("特权客户端", "P0023");
                    }
                }
            }
            else if ((args.Count == 3) && !string.IsNullOrEmpty(args[0]) && !string.IsNullOrEmpty(args[1]) && !string.IsNullOrEmpty(args[2]) && args[0].Trim().Length > 0 && args[1].Trim().Length > 0 && args[2].Trim().Length > 0)
            {
                // args[2] names the source, and GetArgsValue takes the values of args[0] and
                // args[1] after their first colon, keeping the original case. Example: "-id:12",
                // "-tab:Home", "-from:widget" gives PrivilegeID 12, TabItemName "Home", a false
                // result and the widget event.
                if (((args[2].ToLower().IndexOf(":widget") > -1) || (args[2].ToLower().IndexOf(":pcmanager") > -1)))
                {
                    showMain = true;
                    // "-id" is tested before "-url", so an args[0] containing both is handled as
                    // an id.
                    if (args[0].ToLower().IndexOf("-id") > -1)
                    {
                        string PrivilegeId = GetArgsValue(args[0]);
                        string tabname = GetArgsValue(args[1]);
                        int PrivilegeIdValue = 0;
                        // A zero, negative or non-numeric id leaves showMain true and tracks
                        // nothing.
                        if (!string.IsNullOrEmpty(PrivilegeId) && int.TryParse(PrivilegeId, out PrivilegeIdValue) && (PrivilegeIdValue > 0))
                        {
                            Program.LaunchArgs = new StartArgs();
                            Program.LaunchArgs.PrivilegeID = PrivilegeIdValue;
                            Program.LaunchArgs.TabItemName = tabname;
                            showMain = false;

                            List<MyTuple> MyTupleList = new List<MyTuple>();
                            MyTupleList.Add(new MyTuple() { Item1 = "pctype", Item2 = IntegrateEvritraID.SystemInfo.GetMachineType() });
                            MyTupleList.Add(new MyTuple() { Item1 = "lenovoid", Item2 = IntegrateEvritraID.Session.Instance.Lenovoid });
                            MyTupleList.Add(new MyTuple() { Item1 = "channel", Item2 = "pcmanager" });
                            MyTupleList.Add(new MyTuple() { Item1 = "privilegeid", Item2 = PrivilegeId });
                            // Both source checks run, so an args[2] containing both ":widget" and
                            // ":pcmanager" records both events.
                            if (args[2].ToLower().IndexOf(":widget") > -1)
                            {
                                Program.avatarhelper.TrackEvent("特权客户端", "P0019", MyTupleList);
                            }
                            if (args[2].ToLower().IndexOf(":pcmanager") > -1)
                            {
                                Program.avatarhelper.TrackEvent("特权客户端", "P0026", MyTupleList);
                            }
                        }
                    }
                    else if (args[0].ToLower().IndexOf("-url") > -1)
                    {
                        // Only the first colon splits, so "-url:a:b" yields "a:b" and a URL with a
                        // scheme keeps its own colon.
                        string url = GetArgsValue(args[0]);
                        string tabname = GetArgsValue(args[1]);
                        // An empty value after the colon leaves showMain true and tracks nothing.
                        if (!string.IsNullOrEmpty(url))
                        {
                            Program.LaunchArgs = new StartArgs();
                            Program.LaunchArgs.URL = url;
                            Program.LaunchArgs.TabItemName = tabname;
                            showMain = false;

                            List<MyTuple> MyTupleList = new List<MyTuple>();
                            MyTupleList.Add(new MyTuple() { Item1 = "pctype", Item2 = IntegrateEvritraID.SystemInfo.GetMachineType() });
                            MyTupleList.Add(new MyTuple() { Item1 = "lenovoid", Item2 = IntegrateEvritraID.Session.Instance.Lenovoid });
                            MyTupleList.Add(new MyTuple() { Item1 = "channel", Item2 = "pcmanager" });
                            MyTupleList.Add(new MyTuple() { Item1 = "ActivityURL", Item2 = url });
                            if (args[2].ToLower().IndexOf(":widget") > -1)
                            {
                                Program.avatarhelper.TrackEvent("特权客户端", "P0020", MyTupleList);
                            }
                            if (args[2].ToLower().IndexOf(":pcmanager") > -1)
                            {
                                Program.avatarhelper.TrackEvent("特权客户端", "P0027", MyTupleList);
                            }
                        }
                    }
                }
            }
            // Argument shapes that match no branch keep the initial false.
            return showMain;
        }

        /// <summary>
        /// 读取固定键值对
        /// </summary>
        /// <param name="subKey"></param>
        /// <returns></returns>
        private static string GetRegKeyValue(string subKey)
        {
            // Reads one value from the EvneRa key under the current user. A missing key yields
            // an empty string. A missing value throws inside the try, is logged, and also yields
            // an empty string, so callers see "" for absent and empty alike.
            string registeKeyDataTemp = string.Empty;
            try
            {
                //检查相同mid的注册表是否已存在，存在则取出值
                string registeKey = "SOFTWARE\\Evritra\\PCManager\\EvneRa\\";
                using (RegistryKey subRegedit = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registeKey, true))
                {
                    if (subRegedit != null)
                    {
                        registeKeyDataTemp = subRegedit.GetValue(subKey).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
            return registeKeyDataTemp;
        }

        /// <summary>
        /// 创建注册表
        /// </summary>
        /// <param name="subKey"></param>
        private static void CreateRegisteKey(string subKey)
        {
            // Stamps the value with the current UTC time as text only when the key, the value or
            // its text is missing or empty; an existing non-empty stamp is kept, so ReadTime holds
            // the first read time. These paths differ in letter case from ShowWin's, but registry
            // names are case-insensitive, so the same key is used.
            RegistryKey rootRegedit = Microsoft.Win32.Registry.CurrentUser;
            try
            {
                //检查相同mid的注册表是否已存在，存在则不新建
                RegistryKey subRegedit = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SoftWare\Evritra\PCManager\EvneRa", true);
                Object registeKeyData;
                // A missing key is created before the value is written.
                if (subRegedit == null)
                {
                    subRegedit = rootRegedit.CreateSubKey(@"SoftWare\Evritra\PCManager\EvneRa");
                    subRegedit.SetValue(subKey, DateTime.UtcNow.ToString(), RegistryValueKind.String);
                }
                else
                {
                    registeKeyData = subRegedit.GetValue(subKey, null);
                    if (registeKeyData == null)
                    {
                        subRegedit.SetValue(subKey, DateTime.UtcNow.ToString(), RegistryValueKind.String);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(registeKeyData.ToString()))
                        {
                            subRegedit.SetValue(subKey, DateTime.UtcNow.ToString(), RegistryValueKind.String);
                        }
                    }
                }
                subRegedit.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }

        /// <summary>
        /// 清空ReadTime
        /// </summary>
        private static void ClearReadTime()
        {
            // Blanks ReadTime to an empty string rather than deleting it. GetRegKeyValue and
            // CreateRegisteKey both treat empty as unread, so the next messagecenter launch opens
            // the target again. A missing key or an absent or already empty value writes nothing.
            RegistryKey rootRegedit = Microsoft.Win32.Registry.CurrentUser;
            Object registeKeyData;

            try
            {
                RegistryKey subRegedit = rootRegedit.OpenSubKey(@"SoftWare\Evritra\PCManager\EvneRa", true);
                if (subRegedit == null) return;

                registeKeyData = subRegedit.GetValue("ReadTime", null);
                if (registeKeyData != null)
                {
                    if (registeKeyData.ToString().Length > 0)
                    {
                        subRegedit.SetValue("ReadTime", string.Empty, RegistryValueKind.String);
                    }
                }
                subRegedit.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
        }

        /// <summary>
        /// Returns the text after the first colon, or an empty string when the input is null or
        /// empty or has no colon; "-id:42" gives "42" and "-id:" gives "".
        /// </summary>
        private static string GetArgsValue(string argswithcolon)
        {
            if (!string.IsNullOrEmpty(argswithcolon))
            {
                int index = argswithcolon.IndexOf(":");
                if (index > -1)
                {
                    return argswithcolon.Substring(index + 1);
                }
            }

            return string.Empty;
        }
    }

    public class TabManager
    {


         
        public   List<TitleTagInfo> LoadLastUpdate(string jsonPath)
        {
            // Reads the same file as LoadData with isLocal set to false.
            return LoadData(jsonPath, false);
        }

        public   List<TitleTagInfo> LoadData(string jsonPath, bool isLocal)
        {
            // Returns an empty list when the file is missing or unreadable, is empty, lacks
            // either the "metaData" or the "tabs" key, or holds a tab that fails to convert. The
            // text is parsed twice: first as a dictionary only to check those keys, then as the
            // typed result.
            List<TitleTagInfo> tabList = new List<TitleTagInfo>(); 
            try
            {
                using (FileStream fs = new FileStream(jsonPath, FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (TextReader tr = new StreamReader(fs, Encoding.UTF8))
                    { 
                        var data = tr.ReadToEnd();
                        if (!string.IsNullOrEmpty(data))
                        {
                            Dictionary<string, object> jsonDic = JSON.ConvertFromJson<Dictionary<string, object>>(data);
                            if (jsonDic != null && jsonDic.ContainsKey("metaData") && jsonDic.ContainsKey("tabs"))
                            {
                                GetTagInfoResult result = JSON.ConvertFromJson<GetTagInfoResult>(data);
                                if (result != null)
                                {
                                    // If a conversion throws partway through, the catch returns
                                    // an empty list.
                                    for (int i = 0; i < result.tabs.Count; i++)
                                    {
                                        tabList.Add(ConvertToTab(result.tabs[i], isLocal));
                                    }
                                    // Sorting runs after all tabs are converted, so the returned
                                    // order follows Index, not file order.
                                    Sort(ref tabList);
                                    return tabList;
                                }
                            }
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
                return new List<TitleTagInfo>();
            } 

            // Reached when the text is empty, a key is missing or the typed parse returns null;
            // tabList is still empty then.
            return tabList;
        }

        /// <summary>
        /// Only "yes" in any letter case sets a flag true, and any other text gives false. A null
        /// accept string throws NullReferenceException, which LoadData's catch turns into an empty
        /// list. Icons, IsSelected and the background values keep their defaults.
        /// </summary>
        public  TitleTagInfo ConvertToTab(TagInfo tag, bool isLocal)
        {
            TitleTagInfo showtagInfo = new TitleTagInfo()
            { 
                Accept_MachineInfo = tag.accept_MachineInfo.ToLower().Equals("yes"),
                Accept_Token = tag.accept_Token.ToLower().Equals("yes"),
                Index = tag.index,
                MenuTitle = tag.title,
                Parameter_method = tag.parameter_Method,
                Url = tag.url,
                Section = tag.section
            };
            return showtagInfo;
        }


        /// <summary>
        /// 根据属性值多Item选项排序
        /// </summary>
        /// <param name="list"></param> 
        public static void Sort(ref List<TitleTagInfo> list)
        {
            // Bubble sort by Index ascending, in place, making Count-1 passes over adjacent pairs;
            // empty and one-item lists make no pass. Swapping only on strictly greater keeps equal
            // Index values in their original order. Example: 3,1,2 becomes 1,3,2 and then 1,2,3 in
            // the first pass.
            for (int j = 1; j < list.Count; j++)
            {
                for (int i = 0; i < list.Count - 1; i++)
                {
                    if (list[i].Index > list[i + 1].Index)
                    {
                        TitleTagInfo tag = list[i];
                        list[i] = list[i + 1];
                        list[i + 1] = tag;
                    }
                }
            }

        }

        private   ImageBrush GetImageFromDir(string fileName)
        {
            // LocalPath is joined without a separator, so it must end with one for the file to sit
            // in its logo folder; a missing file falls back to a packaged gray icon.
            string path = $"{MainWindow.Instance.LocalPath }logo\\{fileName}";
            if (System.IO.File.Exists(path))
            {
                return new ImageBrush() { ImageSource = GetBitmapImage(path) };
            }
            return GetBackGround("icon_all_gray.png");
        }

        public   BitmapImage GetBitmapImage(string imgPath)
        {
            // Returns null when constructing the image throws, for example on a malformed path;
            // GetImageFromDir then returns a brush with no image.
            try
            {
                return new BitmapImage(new System.Uri(imgPath, UriKind.RelativeOrAbsolute));
            }
            catch
            {
                return null;
            }
        }

        private   ImageBrush GetBackGround(string fileName)
        {
            try
            {
                BitmapImage bitmapSource = new BitmapImage();
                ImageBrush imgBackground = new ImageBrush();
                // UriSource must be set between BeginInit and EndInit for the BitmapImage to use
                // it. The pack URI points at a resource in the application's ViewModel folder, and
                // any exception gives null.
                bitmapSource.BeginInit();
                bitmapSource.UriSource = new System.Uri($"pack://application:,,,/ViewModel/{fileName }", System.UriKind.RelativeOrAbsolute);
                bitmapSource.EndInit();
                imgBackground.ImageSource = bitmapSource;
                return imgBackground;
            }
            catch (Exception)
            {
                return null;
            }
        }
          
        public void LoadLastUpdate()
        {
             
        }
    }
}
