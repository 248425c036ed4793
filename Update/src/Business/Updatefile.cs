/*
 * Downloads an update installer, checks it and starts it. StartUpdate wipes and recreates the
 * package folder and downloads each listed file whose name contains ".exe". It then passes the
 * whole list to VerifyFiles, which compares each file's SHA-256 hex against its dictionary value
 * and also requires a valid digital signature for .exe entries. Only when all entries pass does
 * RunUpdatePackage start the installer with "/launch". The files dictionary maps a file name,
 * relative to the package folder, to its expected hash.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Update.Utils;


namespace Update.Business
{
    using Helper;
    class Updatefile
    {
        /// <summary>
        /// Both folder paths end in a backslash, so VerifyFiles can append a file name by plain
        /// concatenation.
        /// </summary>
        private static readonly string TempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp\\EvritraPrivilege\\");
        public static readonly string UpdatePackageLocation = Path.Combine(TempPath, "Updates\\");
        /// <summary>
        /// Relative to the Temp environment variable, not to UpdatePackageLocation;
        /// RunUpdatePackage prefixes it with that variable's value.
        /// </summary>
        private static string _UpdatePackage = @"\EvritraPrivilege\Updates\EvritraPrivilegeSetup.exe";
        /// <summary>
        /// One shared validator instance serves every signature check.
        /// </summary>
        private static readonly CertificateValidator _certificateValidator = new CertificateValidator();
        /// <summary>       
        ///网络下载文件      
        /// </summary>   
        public static bool StartUpdate(string filePath, Dictionary<string, string> files, Action<int> action, out string errorDetail, bool IsUpdateFile)
        {
            errorDetail = string.Empty;
            bool result = false;

            try
            {
                Log.WriteLog(LogType.Error, "Have enter update install package check folder");
                // Deleting and recreating the folder leaves only files from this run to be hashed
                // and launched.
                if (Directory.Exists(UpdatePackageLocation))
                {
                    Directory.Delete(UpdatePackageLocation, true);
                }
                Directory.CreateDirectory(UpdatePackageLocation);
                if (files.Count == 0)
                {
                    Log.WriteLog(LogType.Error, "文件数为0");
                }
                else
                {
                    foreach (var file in files)
                    {
                        try
                        {
                            // Only names containing ".exe" are downloaded, while VerifyFiles still
                            // checks every entry. A failed or throwing download ends the whole
                            // update with false at once.
                            if (file.Key.Contains(".exe"))
                            {
                                try
                                {
                                    Log.WriteLog(LogType.Error, "Have start to download exe files");
                                    var success = DownloadClient.DownloadFile(filePath, UpdatePackageLocation, file.Key, action);
                                    if (!success)
                                    {
                                        return false;
                                    }
                                    result = true;
                                }
                                catch (Exception exp)
                                {
                                    Log.WriteLog(LogType.Error, exp.ToString());
                                    return false;
                                }
                            }
                            result = true;
                        }
                        catch (Exception exp)
                        {
                            Log.WriteLog(LogType.Error, exp.ToString());
                        }
                    }
                }

                Log.WriteLog(LogType.Error, "Have finished download file");
                // On a failed check the package folder is removed and errorDetail carries a
                // message for the caller.
                var verifyresult = VerifyFiles(files, UpdatePackageLocation, IsUpdateFile);
                if (!verifyresult)
                {
                    Log.WriteLog(LogType.Error, "this signature are error");
                    if (Directory.Exists(UpdatePackageLocation))
                    {
                        Directory.Delete(UpdatePackageLocation, true);
                    }
                    errorDetail = "检测文件Hash失败！";
                    return false;
                }

                Log.WriteLog(LogType.Error, "Have enter execute install package");
                // True here means the installer process was started, not that the installation
                // succeeded.
                result = RunUpdatePackage("/launch");
            }
            catch (Exception exp)
            {
                Log.WriteLog(LogType.Error, exp.ToString());
                result = false;
                // An unexpected exception removes the whole TempPath tree, package folder
                // included.
                if (Directory.Exists(TempPath))
                {
                    Directory.Delete(TempPath, true);
                }
            }

            return result;
        }

        //验证数字签名
        private static bool CheckSingleSignature(string path)
        {
            bool result = false;
            try
            {
                result = _certificateValidator.AssertDigitalSignatureIsValid(path);
                if (!result)
                {
                    // Logs only the part after the last backslash, e.g. "C:\x\Setup.exe" gives
                    // "Setup.exe".
                    var fileName = path.Substring(path.LastIndexOf(@"\") + 1);
                    Log.WriteLog(LogType.Error, "CheckSingleSignature error" + fileName);
                }
            }
            catch (Exception)
            {
                Log.WriteLog(LogType.Error, "CheckSingleSignature error" + path);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 打开下载的安装包
        /// </summary>
        public static bool RunUpdatePackage(string args)
        {
            bool result = false;
            string update = string.Empty;
            // If Temp is unset, update stays empty, File.Exists returns false and nothing is
            // started.
            string temp = Environment.GetEnvironmentVariable("Temp");
            if (temp != null)
            {
                update = temp + _UpdatePackage;
            }
            if (File.Exists(update))
            {
                try
                {
                    Log.WriteLog(LogType.Error, update + args);
                    System.Diagnostics.Process.Start(update, args);
                    result = true;
                }
                catch (Exception ex)
                {
                    Log.WriteLog(LogType.Error, ex.ToString());
                    result = false;
                }
            }

            return result;
        }
        //验证文件是否完整
        private static bool VerifyFiles(Dictionary<string, string> files, string packageLocation, bool isUpdateFile)
        {
            // Starting at false makes an empty dictionary fail verification. The first mismatched
            // hash, bad signature or exception returns false at once.
            bool result = false;
            foreach (var file in files)
            {
                try
                {
                    var verifyresult = VerifyFile(packageLocation + file.Key, file.Value);
                    // A signature is checked only after the hash matched, and only for .exe
                    // entries.
                    if (verifyresult && file.Key.Contains(".exe"))
                    {
                        verifyresult = CheckSingleSignature(packageLocation + file.Key);
                    }
                    if (!verifyresult)
                    {
                        result = false;
                        return result;
                    }
                    result = true;

                }
                catch (Exception exp)
                {
                    Log.WriteLog(LogType.Error, exp.ToString());
                    return false;
                }
            }

            return result;
        }

        private static bool VerifyFile(string file, string hashValue)  //同哈希值校验
        {
            string sourceHashvalue = GetHashValue(file);

            // The comparison ignores hex letter case, so an expected value written in lower case
            // still matches.
            return sourceHashvalue.ToUpper().Equals(hashValue.ToUpper());
        }

        private static string GetHashValue(string file)
        {
            using (HashAlgorithm alg = new SHA256CryptoServiceProvider())
            {
                // Reads the whole file into memory before hashing.
                byte[] byteImage = System.IO.File.ReadAllBytes(file);
                byte[] hashValue = alg.ComputeHash(byteImage);
                // BitConverter gives dash-separated byte pairs, e.g. bytes 0A FF give "0A-FF",
                // which becomes "0AFF"; a SHA-256 digest thus yields 64 upper-case hex characters.
                return BitConverter.ToString(hashValue).Replace("-", string.Empty);
            }
        }
    }
}
