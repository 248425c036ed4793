/*
 * Helpers used during an update: copying a named file between two folders, listing and recursively
 * clearing a folder, searching a folder tree for a file, and reading or writing key/value pairs
 * held in add elements of an XML config file. Paths are joined by plain concatenation with a
 * backslash, so callers pass folder paths without a trailing separator. The class holds no state;
 * each method works only on its arguments, and each XML method loads the file itself, with the
 * setter also saving it before returning.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Windows;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using Update.Utils;
using System.Security.AccessControl;
using System.Security.Principal;


namespace Update.Business
{
    internal class FileDealwith
    {
        /// <summary>
        /// 转移文件
        /// </summary>
        internal void BackupFile(string sourcepath, string destpath, string filename,bool overwrite)
        {
            string fileSource = sourcepath + "\\" + filename;
            string fileDest = destpath + "\\" + filename;

            // With overwrite false, File.Copy throws IOException when the destination already
            // exists; with true it replaces that file.
            if (overwrite)
            {
                File.Copy(fileSource, fileDest, true);
            }
            else
            {
                File.Copy(fileSource, fileDest );
            }
        }
        /// <summary>
        /// 得到路径下所有文件
        /// </summary>
        internal FileInfo[] GetAllFile(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            // Returns only the files directly inside the folder, not those in subfolders.
            return dir.GetFiles();
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        internal bool DeleteFile(string path)
        {
            bool result = false;
            try
            {
                // Empties the folder depth-first: files are removed, subfolders are cleared by
                // recursion and then removed, but the folder named by path itself is kept. Any
                // exception stops the loop, is logged and yields false, so a partly cleared folder
                // can remain.
                DirectoryInfo dic = new DirectoryInfo(path);
                foreach (FileSystemInfo fsi in dic.GetFileSystemInfos())
                {
                    if (fsi is FileInfo)
                    {
                        fsi.Delete();
                    }
                    else
                    {
                        DeleteFile(fsi.FullName);
                    }
                    fsi.Delete();
                }
                result = true;
            }
            catch (Exception e)
            {
                Log.WriteLog(LogType.Error, "FileDealwith DeleteFile Exception:" + e.ToString());
            }

            return result;
        }

        /// <summary>
        /// 文件查找
        /// </summary>
        internal string FindFile(string filename, string path)
        {
            // Checks the current folder before its subfolders and returns the first folder holding
            // the file. For example, with the file only in C:\app\bin, FindFile(name, "C:\app")
            // returns "C:\app\bin". A missing root or no match gives null.
            if (Directory.Exists(path))
            {
                if (File.Exists(path + "\\" + filename))
                {
                    return path;
                }

                var dirs = Directory.GetDirectories(path);
                foreach (var dir in dirs)
                {
                    var result = FindFile(filename, dir);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 文件替换
        /// </summary>
        internal void FileReplace(string sourcepath, string destpath, string filename)
        {
            string fileSource = sourcepath + "\\" + filename;
            string fileDest = destpath + "\\" + filename;
            // Always overwrites the destination, unlike BackupFile called with overwrite false.
            File.Copy(fileSource, fileDest, true);
        }
        /// <summary>
        /// 获取配置文件所有健与值
        /// </summary>
        internal Dictionary<string, string> GetConfigFileKeyValue(string configFile)
        {
            //返回键值对
            Dictionary<string, string> result = new Dictionary<string, string>();
            //读取XML文件
            XmlDocument xDoc = new XmlDocument();
            // A null resolver keeps the loader from fetching external resources, such as DTDs,
            // that the file refers to.
            xDoc.XmlResolver = null;
            xDoc.Load(configFile);

            //得到key值所在节点
            XmlNodeList nl = xDoc.GetElementsByTagName("add");
            // Every add element anywhere in the document counts, not only those under appSettings.
            // Each one with a key must also carry a value attribute, and a repeated trimmed key
            // makes Dictionary.Add throw.
            for (int i = 0; i < nl.Count; i++)
            {

                XmlAttribute xa = nl[i].Attributes["key"];
                if (xa != null)
                {
                    //取得该属性下的key的值
                    string key = xa.Value.Trim();
                    xa = nl[i].Attributes["value"];
                    string value = xa.Value.Trim();
                    result.Add(key, value);
                }
            }
            return result;
        }
        /// <summary>
        /// 设置修改键值
        /// </summary>
        internal bool CheckAndSetNode(string key, string value, string configFile)
        {
            bool result = false;
            //读取XML文件
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(configFile);

            //取得appsettings节点
            XmlNode SettingNode = xDoc.SelectSingleNode("//appSettings");
            //得到key值所在节点
            XmlNodeList nl = xDoc.GetElementsByTagName("add");
            //对每一个节点进行修改
            for (int i = 0; i < nl.Count; i++)
            {

                // Keys are compared exactly, case-sensitively and without trimming, and every
                // matching add gets the new value, not just the first.
                XmlAttribute xa = nl[i].Attributes["key"];
                if (xa != null)
                {
                    //取得该属性下的key的值
                    if (xa.Value == key)
                    {
                        result = true;
                        //对该节点设置新的值
                        xa = nl[i].Attributes["value"];
                        xa.Value = value;
                    }

                }
            }
            // When no add matched, a new one is appended under the first appSettings element,
            // which must exist in that case.
            if (!result)
            {
                XmlElement newadd = xDoc.CreateElement("add");

                newadd.SetAttribute("key", key);

                newadd.SetAttribute("value", value);

                SettingNode.AppendChild(newadd);

                result = true;
            }

            //保存XML文件
            xDoc.Save(configFile);
            // True on every path that does not throw; load failures, a missing appSettings node
            // and save failures surface as exceptions instead.
            return result;
        }
    }
}
