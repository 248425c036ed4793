/*
 * Reads the update manifest XML, whose root updateFile holds the file list, download URL, update
 * mode and version. Each method loads the file again and swallows any error, returning an empty
 * dictionary or an empty string. Callers therefore can't tell a missing file from a missing entry.
 */
using System;
using System.Collections.Generic;


namespace Update.Utils
{
    using System.Xml;
    class XmlFileDeal
    {
        public static Dictionary<string, string> GetAllFileName(string path)
        {

            Dictionary<string, string> dict = new Dictionary<string, string>();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(path);
                // Each element child of UpdateFileList maps its FileName attribute to its Code
                // attribute; comments and whitespace nodes are skipped. A missing UpdateFileList
                // node, a missing attribute or a repeated FileName throws, and the catch then
                // clears any entries already added, so the result is all or nothing.
                XmlNode node = xmlDoc.SelectSingleNode("/updateFile/UpdateFileList");
                XmlNodeList nodelist = node.ChildNodes;
               
                if (nodelist != null)
                {

                    foreach (XmlNode item in nodelist)
                    {
                        if (item.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        string fileName = item.Attributes["FileName"].Value;
                        string hashValue = item.Attributes["Code"].Value;
                        dict.Add(fileName, hashValue);
                    }
                }
            }
            catch (Exception)
            {
                dict.Clear();
            }
            return dict;
        }
        /// <summary>
        /// 获取文件下载格式
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetDownloadUrl(string path)
        {
            string value = string.Empty;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(path);
                XmlNode node = xmlDoc.SelectSingleNode("/updateFile/URLAddres");
                if (node != null)
                {

                    // The element name URLAddres is matched exactly as spelled. If the node is
                    // absent, the empty string is returned, which StartUpdate treats as an invalid
                    // URL.
                    value = node.Attributes["URL"].Value;
                }
            }
            catch (Exception)
            {
                
            }
            return value;
 
        }
        /// <summary>
        /// 获取更新方式 ==1，更新包
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetUpdateWay(string path)
        {
            string value = string.Empty;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(path);
                XmlNode node = xmlDoc.SelectSingleNode("/updateFile/UpdateWay");
                if (node != null)
                {

                    // Returns the IsPackage attribute as text; per the summary, "1" means an
                    // update package.
                    value = node.Attributes["IsPackage"].Value;
                }
            }
            catch (Exception)
            {

            }
            return value;
        }
        public static string GetVersionNum(string path)
        {
            string value = string.Empty;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(path);
                XmlNode node = xmlDoc.SelectSingleNode("/updateFile/UpdateInfo");
                if (node != null)
                {

                    // The version is returned as unparsed text and shown as-is in the window.
                    value = node.Attributes["Version"].Value;
                }
            }
            catch (Exception)
            {

            }
            return value;
        }
     }
}
