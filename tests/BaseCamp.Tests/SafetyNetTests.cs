using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BaseCamp.Tests
{
    public class SafetyNetTests
    {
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

            ProcessStartInfo oStartInfo = new ProcessStartInfo("mono", @"'.\BaseCampSafetyNet.exe'");
            oStartInfo.UseShellExecute = false;
            oStartInfo.WorkingDirectory = sInstall;
            oStartInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            oStartInfo.EnvironmentVariables["http_proxy"] = WebServicesTests.ProxyUrl;
            using (Process oSafetyNet = Process.Start(oStartInfo))
            {
                Assert.True(oSafetyNet.WaitForExit(60000));
            }

            Assert.Equal("new", File.ReadAllText(Path.Combine(sInstall, sChanged)));
            Assert.Equal(File.ReadAllBytes(Path.Combine(sBin, "BaseCampSafetyNet.exe")), File.ReadAllBytes(Path.Combine(sInstall, "BaseCampSafetyNet.exe")));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), sOutside)));
            Directory.Delete(sInstall, true);
        }
    }
}
