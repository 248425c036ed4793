/*
 * Downloads update files over HTTP into a local folder by streaming the response in 1 KB chunks,
 * and can query a file's size over FTP. One DownloadFile overload keeps the last URL segment as
 * the local name and confines it to the target folder through CombineInDir. The other writes to a
 * fixed local name and reports integer percentages to a callback as each chunk arrives. Both log
 * any failure and return false rather than throwing.
 */
using System;

namespace Update.Utils
{
    using System.Net;
    using System.IO;
    class DownloadClient
    {
        static int num;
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
        /// FTP获取文件大小
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pwd"></param>
        /// <param name="ftpPath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static Int64 getFileSize(string userId,string pwd,string ftpPath,string fileName)
        {
            try
            {
                // The URI is ftpPath, a slash and fileName, and the server's SIZE reply comes back
                // as ContentLength. Any failure, including a bad URI or login, returns -1, so a
                // negative result means the size is unknown.
                FtpWebRequest req = (FtpWebRequest)FtpWebRequest.Create(new Uri(ftpPath + "/" + fileName));
                req.Method = WebRequestMethods.Ftp.GetFileSize;
                req.Credentials = new NetworkCredential(userId, pwd);
                FtpWebResponse response = (FtpWebResponse)req.GetResponse();
                Int64 contentLength = response.ContentLength;
                response.Close();
                return contentLength;
            }
            catch (Exception)
            {

                return -1;
            }

        }
        /// <summary>
        /// 从Http服务器下载文件
        /// </summary>
        /// <param name="httpFilePath"></param>
        /// <param name="localDir"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        internal static bool DownloadFile(string httpFilePath,string localDir,string filename)
        {
            bool status = false;
            try
            {
                string path = httpFilePath + filename;
                try
                {
                    
                    // Only the part after the last slash names the local file: filename sub/a.dll
                    // is fetched from that subpath but saved as a.dll directly in localDir.
                    filename = path.Substring(path.LastIndexOf("/") + 1);
                    //打开远程文件
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
                    //获取远程文件响应流
                    HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    long contentLength = httpWebResponse.ContentLength;
                    long totalReadByteNumber = 0;
                    //获取从httpserver返回的数据流
                    Stream stream = httpWebResponse.GetResponseStream();
                    //创建本地文件流
                    Stream localFileStream = new FileStream(CombineInDir(localDir, filename), FileMode.Create);
                    //设置每次缓冲读取的大小
                    byte[] btContent = new byte[1024];
                    // Read returns 0 only at end of stream, which ends the loop. Each chunk is
                    // written with its actual byte count, because the last one is usually shorter
                    // than 1024.
                    int getByteNumber = stream.Read(btContent, 0, btContent.Length);
                    Log.WriteLog(LogType.Error,"Have start download  file"+filename);
                    while (getByteNumber > 0)
                    {
                        totalReadByteNumber += getByteNumber;

                        float downloadPercent = (float)totalReadByteNumber / contentLength;
                        localFileStream.Write(btContent, 0, getByteNumber);
                        getByteNumber = stream.Read(btContent, 0, btContent.Length);
                    }
                    totalReadByteNumber += getByteNumber;

                    float totalDownloadPercent = (float)totalReadByteNumber / contentLength;
                    localFileStream.Close();
                    stream.Close();
                    status = true;
                }
                catch (Exception ex)
                {
                    Log.WriteLog(LogType.Error, "DownloadFile Exception:" + ex.ToString());
                    status = false;
                }
                return status;
            }
            catch (Exception ex)
            {
                Log.WriteLog(LogType.Error, "DownloadFile Exception:" + ex.ToString());
                return status;
            }
        }
        /// <summary>
        /// 从Http服务器上下载文件带回调
        /// </summary>
        /// <param name="httpFilePath"></param>
        /// <param name="localDir"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        internal static bool DownloadFile(string httpFilePath, string localDir, string filename, Action<int> action)
        {
            bool status = false;
            try
            {
                // Here filename only completes the URL. The local file name is replaced below by a
                // fixed name that is written straight into localDir.
                string path = httpFilePath + filename;
                try
                {
                    Log.WriteLog(LogType.Error, "have enter download package fun");
                    filename = "EvritraPrivilegeSetup.exe";
                    //打开远程文件
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
                    //获取远程文件响应流
                    HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    long contentLength = httpWebResponse.ContentLength;
                    long totalReadByteNumber = 0;
                    //获取从httpserver返回的数据流
                    Stream stream = httpWebResponse.GetResponseStream();
                    //创建本地文件流
                    Stream localFileStream = new FileStream(localDir + @"\" + filename, FileMode.Create);
                    //设置每次缓冲读取的大小
                    byte[] btContent = new byte[1024];
                    float downloadPercent = 0;
                    int getByteNumber = stream.Read(btContent, 0, btContent.Length);
                    while (getByteNumber > 0)
                    {
                        totalReadByteNumber += getByteNumber;

                        // The percentage is bytes so far divided by ContentLength, times 100, then
                        // truncated: for a 4096-byte file the first 1024-byte chunk reports 25.
                        // The callback runs on the downloading thread once per chunk, before that
                        // chunk is written, so the receiver must marshal to the UI itself.
                        downloadPercent = (float)totalReadByteNumber / contentLength;
                        downloadPercent *= 100;
                        action((int)downloadPercent);
                        localFileStream.Write(btContent, 0, getByteNumber);
                        getByteNumber = stream.Read(btContent, 0, btContent.Length);
                    }
                    totalReadByteNumber += getByteNumber;

                    // After the loop the total equals the full length. When the server sent a
                    // length, the callback therefore gets a final 100, repeating the last value
                    // from the loop.
                    downloadPercent = (float)totalReadByteNumber / contentLength;
                    downloadPercent *= 100;
                    action((int)downloadPercent);
                    localFileStream.Close();
                    stream.Close();
                    status = true;
                    Log.WriteLog(LogType.Error, "have exite download package fun");
                }
                catch (Exception ex)
                {
                    Log.WriteLog(LogType.Error, "DownloadFile Exception:" + ex.ToString());
                    status = false;
                }
                return status;
            }
            catch (Exception ex)
            {
                Log.WriteLog(LogType.Error, "FTPClient DownloadFile Exception:" + ex.ToString());
                return status;
            }
        }
    }
}
