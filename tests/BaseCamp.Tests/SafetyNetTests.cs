using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace BaseCamp.Tests
{
    public class SafetyNetTests
    {
        /// <summary>
        /// Runs SafetyNet from the install folder as the README starts it, with the stand-in web server as its proxy.
        /// </summary>
        private static void RunSafetyNet(string sInstall)
        {
            ProcessStartInfo oStartInfo = new ProcessStartInfo("mono", @"'.\BaseCampSafetyNet.exe'");
            oStartInfo.UseShellExecute = false;
            oStartInfo.WorkingDirectory = sInstall;
            oStartInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            oStartInfo.EnvironmentVariables["http_proxy"] = WebServicesTests.ProxyUrl;
            using (Process oSafetyNet = Process.Start(oStartInfo))
            {
                Assert.True(oSafetyNet.WaitForExit(60000));
            }
        }

        /// <summary>
        /// SafetyNet runs from a copy of its install folder with the stand-in web server as its proxy; no service
        /// is installed there, so it ends when it fails to start the service again.
        /// </summary>
        [Fact]
        public void RepairReplacesChangedFilesButWritesNeitherItselfNorOutsideItsFolder()
        {
            string sInstall = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string sServed = Path.Combine(WebServicesTests.DataFolder, "files");
            string sBin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "BaseCamp");
            string sChanged = Guid.NewGuid() + ".dll";
            string sOutside = Guid.NewGuid() + ".txt";

            Directory.CreateDirectory(sInstall);
            Directory.CreateDirectory(sServed);
            File.Copy(Path.Combine(sBin, "BaseCampSafetyNet.exe"), Path.Combine(sInstall, "BaseCampSafetyNet.exe"));
            File.Copy(Path.Combine(sBin, "BaseCampCommon.dll"), Path.Combine(sInstall, "BaseCampCommon.dll"));
            File.WriteAllText(Path.Combine(sInstall, sChanged), "old");
            File.WriteAllText(Path.Combine(sServed, sChanged), "new");
            File.WriteAllText(Path.Combine(sServed, "BaseCampSafetyNet.exe"), "served");
            // Served as \..\name: a file name holding a backslash, which only a program without MONO_IOMAP makes.
            Process.Start("touch", "'" + sServed + "/..\\" + sOutside + "'").WaitForExit();

            RunSafetyNet(sInstall);

            Assert.Equal("new", File.ReadAllText(Path.Combine(sInstall, sChanged)));
            Assert.Equal(File.ReadAllBytes(Path.Combine(sBin, "BaseCampSafetyNet.exe")), File.ReadAllBytes(Path.Combine(sInstall, "BaseCampSafetyNet.exe")));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), sOutside)));
            Directory.Delete(sInstall, true);
        }

        /// <summary>
        /// A served file that can't be written (a folder holds its name) ends the update, and the service is
        /// started all the same.
        /// </summary>
        [Fact]
        public void RepairThatFailsToWriteAFileStillStartsTheService()
        {
            string sInstall = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string sServed = Path.Combine(WebServicesTests.DataFolder, "files");
            string sBlocked = Guid.NewGuid().ToString();

            Directory.CreateDirectory(Path.Combine(sInstall, sBlocked));
            Directory.CreateDirectory(sServed);
            foreach (string sFile in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "BaseCamp")))
                File.Copy(sFile, Path.Combine(sInstall, Path.GetFileName(sFile)));
            File.WriteAllText(Path.Combine(sServed, sBlocked), "new");
            File.WriteAllText(Path.Combine(sInstall, "BaseCampAdvancedOptions.xml"), "<ClientAdvancedConfig>" + MainServiceTests.ONLY_EMAIL_QUEUE_AT_ONCE + "</ClientAdvancedConfig>");

            RunSafetyNet(sInstall);

            // The running service works its e-mail queue at once.
            string sQueueLog = Path.Combine(sInstall, "ServiceLogs", "emailqueue.log");
            bool bRunning = SpinWait.SpinUntil(() => File.Exists(sQueueLog) && File.ReadAllText(sQueueLog).Contains("End - ProcessQueue"), 30000);
            File.Delete(Path.Combine(sServed, sBlocked));
            Assert.True(bRunning);
            string sLock = Path.Combine(sInstall, "BaseCampService.lock");
            Process.Start("kill", "-TERM " + File.ReadAllText(sLock).Trim()).WaitForExit();
            Assert.True(SpinWait.SpinUntil(() => !File.Exists(sLock), 30000));
            Directory.Delete(sInstall, true);
        }
    }
}
