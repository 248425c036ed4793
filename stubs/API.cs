// Stand-in for the notification server, which can't be had: the newest notification is read
// from NewItem.json in the program's folder.
using System;
using System.IO;
using Newtonsoft.Json;

namespace Privilge.IntegrateEvritraID
{
    public class NewItem
    {
        public string MsgId { get; set; }

        public string PrivilegeName { get; set; }

        public string CustomMessage { get; set; }

        public string PrivilegeID { get; set; }

        public string TabTitle { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// DateTime.MinValue when the server gave no expiry.
        /// </summary>
        public DateTime Expired { get; set; }
    }

    public static class API
    {
        public static NewItem GetNewItemV2()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NewItem.json");
            if (!File.Exists(path))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<NewItem>(File.ReadAllText(path));
        }
    }
}
