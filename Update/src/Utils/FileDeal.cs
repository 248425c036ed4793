/*
 * Copies, lists, deletes and locates files for the updater, and reads or edits the add key/value
 * entries of an XML config file. Copies go through CombineInDir, so a file name can't resolve
 * outside its source or target folder. Failures are handled per method: listing and deleting log
 * and return null or false, FileReplace logs and rethrows, and the rest let exceptions reach the
 * caller.
 */
using System;

namespace Update.Utils
{
    using System.IO;
    using System.Xml;
    using System.Collections.Generic;
    class FileDeal
    {
        /// <summary>
        /// Same containment rule as in DownloadClient: the normalized path must start with dir plus
        /// a backslash, compared without case, or UnauthorizedAccessException is thrown.
        /// </summary>
        private static string CombineInDir(string dir, string fileName)
        {
            string root = Path.GetFullPath(dir + @"\");
            string full = Path.GetFullPath(dir + @"\" + fileName);
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("File name resolves outside the target folder: " + fileName);
            }
            return full;
        }
        /// <summary>
        /// 备份文件
        /// </summary>
        /// <param name="sourcepath"></param>
        /// <param name="destpath"></param>
        /// <param name="filename"></param>
        /// <param name="overwrite"></param>
        internal static void BackupFile(string sourcepath, string destpath, string filename, bool overwrite)
        {
            string src = CombineInDir(sourcepath, filename);
            string dest = CombineInDir(destpath, filename);
            // Without overwrite, File.Copy throws IOException when the backup already exists, so
            // an earlier backup is not replaced.
            if (overwrite)
            {
                File.Copy(src, dest, true);
            }
            else
            {
                File.Copy(src, dest);
            }
        }
        /// <summary>
        /// 获取文件夹中的所有文件(包含文件夹一层目录中的文件)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal static FileInfo[] GetAllFile(string path)
        {
            try
            {
                List<FileInfo> _fileInfoList = new List<FileInfo>();//记录当前目录下的所有文件
                DirectoryInfo di = new DirectoryInfo(path);
                // Covers the folder and exactly one level below it; files in a subfolder's own
                // subfolders are not returned. Subfolder files are added first, then top-level
                // files. A missing or unreadable folder is logged and gives null, not an empty
                // array.
                FileInfo[] fileList = di.GetFiles();//目录文件
                DirectoryInfo[] dlist = di.GetDirectories();//嵌套目录用于读取文件
                foreach (DirectoryInfo diItem in dlist)
                {
                    FileInfo[] diflist = diItem.GetFiles();
                    foreach (FileInfo item in diflist)
                    {
                        if (!_fileInfoList.Contains(item))
                        {
                            _fileInfoList.Add(item);
                        }
                    }
                }
                foreach (FileInfo item in fileList)
                {
                    if (!_fileInfoList.Contains(item))
                    {
                        _fileInfoList.Add(item);
                    }
                }
                return _fileInfoList.ToArray();
            }
            catch (Exception ex)
            {
                Log.WriteLog(LogType.Error, ex.ToString());

                return null;
            }
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal static bool DeleteFile(string path)
        {
            bool value = false;
            // Any exception ends the walk at this level and returns false. This includes deleting
            // a folder that a failed recursive call left non-empty.
            try
            {
                DirectoryInfo DirInfo = new DirectoryInfo(path);
                foreach (FileSystemInfo fileInfo in DirInfo.GetFileSystemInfos())
                {
                    FileInfo fiObj = fileInfo as FileInfo;

                    /* If this is the FileInfo object then delete directly */
                    if (fiObj != null)
                    {
                        fileInfo.Delete();
                    }
                    else
                    {
                        DeleteFile(fileInfo.FullName);
                    }

                    // This runs for every entry after the branch above. For a subdirectory it
                    // removes the folder once the recursive call has emptied it; for a file it
                    // repeats the delete already done. The folder passed in is only emptied, not
                    // removed.
                    fileInfo.Delete();
                }
                value = true;
            }
            catch (Exception ex)
            {
                Log.WriteLog(LogType.Error, "FileDealwith DeleteFile Exception:" + ex.ToString());
            }
            return value;
        }
        /// <summary>
        /// 查找某个文件所在的位置
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        internal static string FindFile(string filename, string path)
        {
            // Depth-first search that returns the folder holding filename, not the file's full
            // path. A folder is checked before its subfolders, and subfolders are searched in the
            // order GetDirectories gives. Null means path doesn't exist or nothing matched; access
            // errors from GetDirectories are not caught.
            if (Directory.Exists(path))
            {
                if (File.Exists(path + "\\" + filename))
                    return path;

                string[] subdir = Directory.GetDirectories(path);
                foreach (string dir in subdir)
                {
                    string filePath = FindFile(filename, dir);
                    if (filePath != null)
                        return filePath;
                }
            }
            return null;
        }
        /// <summary>
        /// 替换文件
        /// </summary>
        /// <param name="sourcepath"></param>
        /// <param name="destpath"></param>
        /// <param name="filename"></param>
        internal static void FileReplace(string sourcepath, string destpath, string filename)
        {
            try
            {
                string srcPath = CombineInDir(sourcepath, filename);
                string destPath = CombineInDir(destpath, filename);
                File.Copy(srcPath, destPath, true);
            }
            catch (Exception ex)
            {
                Log.WriteLog(LogType.Error, "文件替换错误" + ex.ToString());
                // Rethrows after logging so the caller sees that the replacement failed.
                throw;
            }
        }
        /// <summary>
        /// 获取升级程序配置文件中的键值对
        /// </summary>
        /// <param name="configFile"></param>
        /// <returns></returns>
        internal static Dictionary<string, string> GetConfigFileKeyValue(string configFile)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            var xmlDoc = new XmlDocument();
            // Clearing XmlResolver stops Load from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(configFile);
            // Every add element anywhere in the document is read, not only those under
            // appSettings. Keys and values are trimmed. An add with a key but no value attribute
            // throws NullReferenceException, and a repeated key throws ArgumentException from
            // Dictionary.Add.
            XmlNodeList nodes = xmlDoc.GetElementsByTagName("add");
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlAttribute att = nodes[i].Attributes["key"];
                if (att != null)
                {
                    string key = att.Value.Trim();
                    att = nodes[i].Attributes["value"];
                    string value = att.Value.Trim();
                    dict.Add(key, value);
                }
            }
            return dict;
        }
        internal static bool CheckAndSetNode(string key, string value, string configFile)
        {
            bool hasKey = false;
            var xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(configFile);

            //获得根节点  
            XmlNode appSetting = xmlDoc.SelectSingleNode("//appSettings");

            var nodes = xmlDoc.GetElementsByTagName("add");
            for (int i = 0; i < nodes.Count; i++)
            {
                var att = nodes[i].Attributes["key"];
                // The key match is exact and case-sensitive, and every matching add gets the new
                // value, not just the first.
                if (att != null && att.Value == key)
                {
                    hasKey = true;
                    att = nodes[i].Attributes["value"];
                    att.Value = value;
                }
            }

            // A missing key is appended under the first appSettings element; if the file has none,
            // appSetting is null and AppendChild throws. Either way the file is saved and true is
            // returned, so the result never signals that the key was missing.
            if (!hasKey)
            {
                //如果不存在修改的节点元素  
                //创建节点对象  
                var xe = xmlDoc.CreateElement("add");
                xe.SetAttribute("key", key);
                xe.SetAttribute("value", value);

                //添加节点到到跟节点下  

                appSetting.AppendChild(xe);
                hasKey = true;
            }

            xmlDoc.Save(configFile);
            return hasKey;
        }
    }
}
