/*
 * Installs the built service into a fresh temporary folder through Mono's installutil, then
 * uninstalls it and checks what each step leaves behind. The constructor copies the build output
 * under its own root. WriteRegistry seeds a registry under that same root, and InstallUtil points
 * MONO_REGISTRY_PATH at it, so the installer reads and edits that key rather than the machine's.
 * Running finds the started programs by their command lines, and Dispose kills them before
 * deleting the root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using BaseCampCommon;
using Xunit;

namespace BaseCamp.Tests
{
    /// <summary>
    /// The service's installer run by Mono's installutil as the README says, in an install folder of its own,
    /// with a machine registry of its own (MONO_REGISTRY_PATH) holding the key the setup program creates.
    /// </summary>
    public class ProjectInstallerTests : IDisposable
    {
        /// <summary>
        /// Each test case gets a new instance, so each case gets its own folder and registry.
        /// </summary>
        private readonly string m_sRoot = Path.Combine(Path.GetTempPath(), "bc" + Guid.NewGuid().ToString("N"));
        private readonly string m_sAppPath;

        private readonly Guid m_gInstallGuid = Guid.NewGuid();

        public ProjectInstallerTests()
        {
            m_sAppPath = Path.Combine(m_sRoot, "BaseCamp");
            Directory.CreateDirectory(m_sAppPath);
            // The service project's build output is expected in a BaseCamp folder beside the test
            // binaries. Only top-level files are copied.
            foreach (string sFile in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "BaseCamp")))
                File.Copy(sFile, Path.Combine(m_sAppPath, Path.GetFileName(sFile)));
        }

        public void Dispose()
        {
            // Stops any service or tray from this folder that a failed assertion left running
            // before the folder is deleted.
            foreach (Process oProcess in Running(".exe"))
                oProcess.Kill();
            Directory.Delete(m_sRoot, true);
        }

        #region Helpers
        /// <summary>
        /// HKLM\SOFTWARE\MelviNia\BaseCamp (under Wow6432Node on a 64-bit OS) in the values.xml layout Mono keeps.
        /// </summary>
        private string WriteRegistry(string sDevConfig)
        {
            // Path.Combine skips the empty segment, so on a 32-bit OS the key is
            // registry/LocalMachine/software/melvinia/basecamp.
            string sKey = Path.Combine(m_sRoot, "registry", "LocalMachine", "software", Determine64Bit.Is64BitOperatingSystem ? "wow6432node" : "", "melvinia", "basecamp");
            Directory.CreateDirectory(sKey);
            File.WriteAllText(Path.Combine(sKey, "values.xml"), "<values>\n<value name=\"IsInstalled\" type=\"string\">1</value>\n"
                + "<value name=\"InstallGuid\" type=\"string\">" + m_gInstallGuid + "</value>\n"
                + "<value name=\"WebServicesDevConfigAfterInstall\" type=\"string\">" + sDevConfig + "</value>\n</values>\n");
            return Path.Combine(sKey, "values.xml");
        }

        private void InstallUtil(string sOption)
        {
            string sInstallUtil = Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "installutil.exe");
            // The backslash path resolves on Linux only because MONO_IOMAP=all lets Mono map
            // backslashes and case differences. An empty sOption installs and /u uninstalls.
            ProcessStartInfo oStartInfo = new ProcessStartInfo("mono", sInstallUtil + " " + sOption + @" '.\.\BaseCampService.exe'");
            oStartInfo.UseShellExecute = false;
            oStartInfo.RedirectStandardOutput = true;
            oStartInfo.WorkingDirectory = m_sAppPath;
            oStartInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            oStartInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(m_sRoot, "registry");
            using (Process oProcess = Process.Start(oStartInfo))
                Assert.True(oProcess.WaitForExit(60000));
        }

        /// <summary>
        /// The processes of the install folder's program sProgram (mono-service's host names the service).
        /// </summary>
        private Process[] Running(string sProgram)
        {
            return Process.GetProcesses().Where(p =>
            {
                try
                {
                    // Linux exposes each process's command line in /proc, so a match on the
                    // install path picks out programs started from this folder.
                    string sCommand = File.ReadAllText("/proc/" + p.Id + "/cmdline");
                    return sCommand.Contains(m_sAppPath) && sCommand.Contains(sProgram);
                }
                catch (IOException)
                {
                    // A process can exit between GetProcesses and the read, which removes its
                    // /proc entry, so such a process is skipped.
                    return false;
                }
            }).ToArray();
        }
        #endregion

        /// <summary>
        /// Each row pairs a WebServicesDevConfigAfterInstall value with the URL expected in
        /// DevConfig.xml. The names test and Live map to fixed addresses, and any other value is
        /// used as the URL itself.
        /// </summary>
        [Theory]
        [InlineData("test", "http://basecamp.example/BaseCampTestWebServices/BaseCampServices.asmx")]
        [InlineData("Live", "http://basecamp.example/BaseCampWebServices/BaseCampServices.asmx")]
        [InlineData("http://127.0.0.1:9/BaseCampServices.asmx", "http://127.0.0.1:9/BaseCampServices.asmx")]
        public void S8_InstallStartsBaseCampAndUninstallRemovesIt(string sDevConfig, string sUrl)
        {
            string sValues = WriteRegistry(sDevConfig);

            InstallUtil("");

            Assert.Equal(m_gInstallGuid, SharedFunctions.ReadInstallGUID(Path.Combine(m_sAppPath, "InstallGUID")));
            XmlDocument oDevConfig = new XmlDocument();
            oDevConfig.Load(Path.Combine(m_sAppPath, "DevConfig.xml"));
            Assert.Equal(sUrl, oDevConfig.SelectSingleNode("CONFIGURATION/WebServices").InnerText);
            Assert.NotEmpty(Running("BaseCampService.exe"));
            // The tray found its own folder when it writes its log folder there.
            Assert.True(SpinWait.SpinUntil(() => Directory.Exists(Path.Combine(m_sAppPath, "TrayLogs")), 30000));
            Assert.NotEmpty(Running("BaseCampTray.exe"));

            // Creates every folder and file the uninstaller must remove, so the checks below fail
            // if any is left. Files the install already wrote, such as InstallGUID, keep their
            // content.
            string[] aFolders = { "ServiceLogs", "ServiceTemp", "TrayLogs", "Integration" };
            string[] aFiles = { "CachedAutoloaderFileList.xml", ClientConfigList.CONFIG_FILE, "Service.ver", "Tray.ver", "InstallGUID", "BaseCampInfo.enc" };
            foreach (string sName in aFolders)
                Directory.CreateDirectory(Path.Combine(m_sAppPath, sName));
            foreach (string sName in aFiles.Where(s => !File.Exists(Path.Combine(m_sAppPath, s))))
                File.WriteAllText(Path.Combine(m_sAppPath, sName), "");

            InstallUtil("/u");

            // Waits up to 30 seconds for no program from this folder to be running before the
            // folder is inspected.
            Assert.True(SpinWait.SpinUntil(() => Running(".exe").Length == 0, 30000));
            Assert.Empty(aFolders.Where(s => Directory.Exists(Path.Combine(m_sAppPath, s))));
            Assert.Empty(aFiles.Where(s => File.Exists(Path.Combine(m_sAppPath, s))));
            Assert.DoesNotContain("IsInstalled", File.ReadAllText(sValues));
        }
    }
}
