/*
 * Integration tests for the updater. Each test gets a fresh scratch folder and a loopback HTTP
 * server that serves one installer body at a fixed path. The constructor creates the folders,
 * points Temp at LocalAppData\Temp, picks a free port and starts the serving thread; Dispose
 * closes the listener and deletes the folders. Update writes a manifest and runs the same calls as
 * a real update. SignProbe builds a short-lived certificate chain with openssl and signs the probe
 * installer with osslsigncode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Update.Business;
using Update.Helper;
using Update.Utils;
using Xunit;

namespace Privilege.Tests
{
    public class UpdateTests : IDisposable
    {
        private static readonly string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// Ends with a backslash, which Update relies on when it appends the manifest name; the
        /// constructor creates it and Dispose deletes it.
        /// </summary>
        private static readonly string TempPath = Path.Combine(LocalAppData, "Temp\\EvritraPrivilege\\");
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own random folder.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        /// <summary>
        /// Body returned for the installer path; each test sets it before calling Update.
        /// </summary>
        private byte[] served;

        public UpdateTests()
        {
            Directory.CreateDirectory(work);
            Directory.CreateDirectory(TempPath);
            // Makes this process's Temp variable agree with TempPath.
            Environment.SetEnvironmentVariable("Temp", Path.Combine(LocalAppData, "Temp"));
            // Port 0 lets the OS choose a free port; the probe is stopped so HttpListener can bind
            // that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            baseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // A background thread does not keep the test process alive while GetContext blocks.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Closing makes the pending GetContext throw, which ends Serve.
            listener.Close();
            Directory.Delete(work, true);
            if (Directory.Exists(TempPath))
            {
                Directory.Delete(TempPath, true);
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Only the installer path under /updates gets the body; any other path, such as
                // one under /missing, gets 404.
                byte[] body = context.Request.Url.AbsolutePath == "/updates/EvritraPrivilegeSetup.exe" ? served : null;
                if (body == null)
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
        }

        private void Run(string file, string arguments)
        {
            // The working directory keeps openssl's relative key and certificate files inside the
            // scratch folder.
            ProcessStartInfo info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, WorkingDirectory = work, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                // Reading stderr to the end before waiting avoids a deadlock if the child fills
                // the pipe.
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, file + " " + arguments + ": " + error);
            }
        }

        /// <summary>
        /// Makes a root certificate and a code-signing certificate issued by it, signs the test
        /// installer with the second, and returns the root.
        /// </summary>
        private X509Certificate2 SignProbe(string signedPath)
        {
            // Self-signed root valid two days, marked as a CA that may sign certificates; -nodes
            // leaves keys unencrypted so no passphrase is asked.
            Run("openssl", "req -x509 -newkey rsa:2048 -nodes -keyout root.key -out root.pem -days 2 -subj /CN=UpdateTestRoot -addext basicConstraints=critical,CA:TRUE -addext keyUsage=critical,keyCertSign");
            Run("openssl", "req -newkey rsa:2048 -nodes -keyout signer.key -out signer.csr -subj /CN=UpdateTestSigner");
            // Gives the signer a non-CA certificate with code-signing usage.
            File.WriteAllText(Path.Combine(work, "signer.ext"), "basicConstraints=CA:FALSE\nkeyUsage=digitalSignature\nextendedKeyUsage=codeSigning\n");
            Run("openssl", "x509 -req -in signer.csr -CA root.pem -CAkey root.key -CAcreateserial -days 2 -extfile signer.ext -out signer.pem");
            // Paths are quoted because they may contain spaces.
            Run("osslsigncode", "sign -certs signer.pem -key signer.key -in \"" + ProbePath + "\" -out \"" + signedPath + "\"");
            return new X509Certificate2(Path.Combine(work, "root.pem"));
        }

        private static string ProbePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LaunchProbe.exe"); }
        }

        private static string Sha256(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // Uppercase hex with no separators: bytes AB 01 give "AB-01", which becomes
                // "AB01".
                return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// Writes the manifest where StartUpdate reads it and runs the update as StartUpdate.ExecuteUpdate does.
        /// </summary>
        private bool Update(string folder, string hash, Action<int> progress, out string error, string otherFiles = "")
        {
            string manifest = TempPath + "UpdateFile.xml";
            // For folder "updates", the download URL is the base URL plus "updates/"; otherFiles
            // entries come before the installer entry.
            File.WriteAllText(manifest, "<updateFile><URLAddres URL=\"" + baseUrl + folder + "/\"/><UpdateInfo Version=\"2.1.0\"/><UpdateFileList>" + otherFiles + "<File FileName=\"EvritraPrivilegeSetup.exe\" Code=\"" + hash + "\"/></UpdateFileList></updateFile>");
            Dictionary<string, string> files = XmlFileDeal.GetAllFileName(manifest);
            string url = XmlFileDeal.GetDownloadUrl(manifest);
            return Updatefile.StartUpdate(url, files, progress, out error, false);
        }

        [Fact]
        public void UpdateDownloadsChecksAndRunsTheSignedPackageOnlyWhenEveryListedFileIsThere()
        {
            string signed = Path.Combine(work, "signed.exe");
            X509Certificate2 root = SignProbe(signed);
            served = File.ReadAllBytes(signed);
            // Trusting the root in the user store lets the signer's chain build.
            X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(root);
            string launched = Path.Combine(work, "launched.txt");
            // The launched installer inherits this variable and writes its arguments to
            // launched.txt.
            Environment.SetEnvironmentVariable("LAUNCH_PROBE_OUT", launched);
            try
            {
                int progress = 0;
                string error;
                // An extra listed file that cannot be fetched must make the whole update fail.
                Assert.False(Update("updates", Sha256(served), p => { }, out error, "<File FileName=\"Readme.txt\" Code=\"00\"/>"));
                Assert.True(Update("updates", Sha256(served), p => progress = p, out error));
                Assert.Equal(100, progress);
                // Polls up to 300 × 100 ms, or 30 s, because the file appears only once the
                // launched installer runs.
                for (int i = 0; i < 300 && !File.Exists(launched); i++)
                {
                    Thread.Sleep(100);
                }
                // The file can exist before its text is written, so the test waits a little more
                // before reading it.
                Thread.Sleep(200);
                Assert.Equal("/launch", File.ReadAllText(launched));
            }
            finally
            {
                // Removing the root in finally keeps it from staying trusted after a failure.
                store.Remove(root);
                store.Close();
            }
        }

        [Fact]
        public void UpdateFailsOnAWrongHashAnUnsignedOrAMissingPackage()
        {
            string error;
            served = File.ReadAllBytes(ProbePath);
            // The hash of byte 1 cannot match the served body, so the test expects this exact
            // message and no package folder left behind.
            Assert.False(Update("updates", Sha256(new byte[] { 1 }), p => { }, out error));
            Assert.Equal("检测文件Hash失败！", error);
            Assert.False(Directory.Exists(Updatefile.UpdatePackageLocation));

            // The hash is right but the probe is unsigned.
            Assert.False(Update("updates", Sha256(served), p => { }, out error));

            // The server returns 404 for this folder.
            Assert.False(Update("missing", Sha256(served), p => { }, out error));
        }

        [Fact]
        public void KillProgEndsAProgramThatIgnoresTheCloseRequest()
        {
            string program = Path.Combine(work, "killprobe");
            // A copy under a unique name lets KillProg find exactly this process.
            File.Copy("/bin/sh", program);
            // The shell ignores SIGTERM and blocks reading its redirected stdin, so only a forced
            // kill ends it.
            using (Process process = Process.Start(new ProcessStartInfo(program, "-c \"trap '' TERM; read line\"") { UseShellExecute = false, RedirectStandardInput = true }))
            {
                try
                {
                    Assert.True(Task.Run(() => ApplicationMonitor.KillProg("killprobe")).Wait(30000));
                    // The probe must be gone soon after KillProg returns, which means it was ended
                    // despite ignoring the request.
                    Assert.True(process.WaitForExit(5000));
                }
                finally
                {
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }
            }
        }

        [Fact]
        public void FindFileLooksInSubfoldersAndFileReplaceReportsAFailedCopy()
        {
            string folder = Path.Combine(work, "a", "b");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "x.dll"), "");
            // x.dll sits two levels down, so the search must descend into subfolders.
            Assert.Equal(folder, new FileDealwith().FindFile("x.dll", work));
            Assert.ThrowsAny<Exception>(() => FileDeal.FileReplace(work, folder, "missing.dll"));
        }

        [Fact]
        public void IsXmlValidAcceptsASignedDocumentAndRefusesAChangedOne()
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml("<updateFile><UpdateInfo Version=\"2.1.0\"/></updateFile>");
            using (RSA key = RSA.Create())
            {
                SignedXml signedXml = new SignedXml(doc) { SigningKey = key };
                // The empty reference covers the whole document; the enveloped transform leaves
                // the Signature element out of the digest, so appending it afterward keeps the
                // signature valid.
                Reference reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                // Embeds the public key so the validator can verify with no outside key.
                signedXml.KeyInfo.AddClause(new RSAKeyValue(key));
                signedXml.ComputeSignature();
                doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
            }
            string path = Path.Combine(work, "signed.xml");
            doc.Save(path);
            CertificateValidator validator = new CertificateValidator();

            Assert.True(validator.IsXmlValid(path));
            ((XmlElement)doc.SelectSingleNode("/updateFile/UpdateInfo")).SetAttribute("Version", "9.9.9");
            // Changing Version after signing changes the digest.
            Assert.False(validator.IsXmlValid(doc));
        }
    }
}
