/*
 * Exercises the file formats shared through BaseCampCommon: history lines written by LogFile, the
 * advanced options XML, the encrypted app info file, loaders that read while other handles hold
 * the files open, size serialization that does not depend on culture, and DirSearch's client
 * search. Each test instance creates its own temp folder in the constructor. xUnit calls Dispose
 * after each test, which deletes that folder and everything in it. Two tests change state shared
 * by the whole process, the thread culture and an environment variable, and put the old value back
 * in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using BaseCampCommon;
using Xunit;

namespace BaseCamp.Tests
{
    /// <summary>
    /// The files the programs share: history lines, options, app info, and the client search.
    /// </summary>
    public class LibraryFilesTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes. Since xUnit creates one instance per
        /// test, every test gets its own folder.
        /// </summary>
        private readonly string m_sFolder = Path.Combine(Path.GetTempPath(), "bc" + Guid.NewGuid().ToString("N"));

        public LibraryFilesTests()
        {
            Directory.CreateDirectory(m_sFolder);
        }

        public void Dispose()
        {
            Directory.Delete(m_sFolder, true);
        }

        [Fact]
        public void HistoryLinesHoldTimeCodeLocationAndUser()
        {
            // LogFile takes the full path of its file, here the autoloader history file name
            // inside the test folder.
            LogFile oLog = new LogFile(Path.Combine(m_sFolder, LogFile.AUTOLOADER_HISTORY_FILE));
            ClientConfig oConfig = new ClientConfig();
            oConfig.Location = "\\srv\\clients\\Acme\\ParadigmPlus.exe";
            oConfig.UserName = "user";

            // This overload writes a line of time, exit code, client location and user name,
            // separated by '|'.
            oLog.Write(AutoloaderExitCodes.LoginFailed, oConfig);
            // This overload writes a line ending in client name, user, result, the number and the
            // text. Only that tail is checked, so the fields before it are not fixed here.
            oLog.Write("Acme", "user", BaseCampIntegrationFramework.Results.Success, 7, "done");

            string[] a_sLines = File.ReadAllLines(oLog.Path);
            string[] a_sAutoloader = a_sLines[0].Split('|');
            // Parse throws if the first field is not a date the invariant culture can read, so
            // this call is an assertion in itself.
            DateTime.Parse(a_sAutoloader[0], CultureInfo.InvariantCulture);
            // The exit code is written as its integer value, not as the enum name.
            Assert.Equal(new[] { ((int)AutoloaderExitCodes.LoginFailed).ToString(), oConfig.Location, "user" }, new[] { a_sAutoloader[1], a_sAutoloader[2], a_sAutoloader[3] });
            Assert.EndsWith("|Acme|user|" + (int)BaseCampIntegrationFramework.Results.Success + "|7|done", a_sLines[1]);
        }

        [Fact]
        public void AdvancedOptionsAndAppInfoReadBackWhatWasWritten()
        {
            LogFile oLog = new LogFile(Path.Combine(m_sFolder, "error.log"));
            string sOptionsPath = Path.Combine(m_sFolder, "BaseCampAdvancedOptions.xml");
            BaseCampAdvancedOptions oOptions = new BaseCampAdvancedOptions();
            // A fractional value checks that the float survives the write and read.
            oOptions.AutoloaderFrequencyHours = 2.5f;
            oOptions.StartupDelayMinutes = 3;
            oOptions.RunAutoloaderEvenIfWebServicesDown = true;
            oOptions.EmailAddressesToSendError.Add("ops@site.example");
            oOptions.BackgroundTaskConfiguration = "<Tasks />";

            // WriteConfig and LoadFromConfig report success as a bool and take a LogFile; both
            // must return true here.
            Assert.True(oOptions.WriteConfig(sOptionsPath, oLog));
            BaseCampAdvancedOptions oRead = new BaseCampAdvancedOptions();
            Assert.True(oRead.LoadFromConfig(sOptionsPath, oLog));
            Assert.Equal(2.5f, oRead.AutoloaderFrequencyHours);
            Assert.Equal(3, oRead.StartupDelayMinutes);
            Assert.True(oRead.RunAutoloaderEvenIfWebServicesDown);
            Assert.Equal(new[] { "ops@site.example" }, oRead.EmailAddressesToSendError);
            Assert.Equal("<Tasks />", oRead.BackgroundTaskConfiguration);
            // A missing file makes LoadFromConfig return false rather than throw.
            Assert.False(new BaseCampAdvancedOptions().LoadFromConfig(Path.Combine(m_sFolder, "none.xml"), oLog));

            string sInfoPath = Path.Combine(m_sFolder, "BaseCampInfo.enc");
            BaseCampAppInfo oInfo = new BaseCampAppInfo();
            oInfo.EnableMessages = false;
            oInfo.LastAutoload = new DateTime(2026, 1, 2, 3, 4, 5);
            oInfo.FenevisionExists = true;
            // App info goes through WriteConfig and LoadFromConfig as well, but these return
            // nothing to assert on, so only the fields are compared.
            oInfo.WriteConfig(sInfoPath);
            BaseCampAppInfo oInfoRead = new BaseCampAppInfo();
            oInfoRead.LoadFromConfig(sInfoPath);
            Assert.False(oInfoRead.EnableMessages);
            Assert.Equal(oInfo.LastAutoload, oInfoRead.LastAutoload);
            Assert.True(oInfoRead.FenevisionExists);
        }

        /// <summary>
        /// The loaders only read, so a file that another program is reading still loads.
        /// </summary>
        [Fact]
        public void FilesHeldOpenByAnotherReaderStillLoad()
        {
            LogFile oLog = new LogFile(Path.Combine(m_sFolder, "error.log"));
            Guid gInstall = Guid.NewGuid();
            string sGuidPath = Path.Combine(m_sFolder, "InstallGUID");
            // The install GUID file holds the GUID's text encrypted with Encryption, and
            // ReadInstallGUID has to decrypt it.
            File.WriteAllBytes(sGuidPath, new Encryption().Encrypt(gInstall.ToString()));
            string sReportPath = Path.Combine(m_sFolder, "report");
            // The error report is built by hand as encrypted XML that wraps the serializations of
            // empty error sections, with the same GUID as InstallGuid.
            File.WriteAllBytes(sReportPath, new Encryption().Encrypt("<ErrorInformation><InstallGuid>" + gInstall + "</InstallGuid><GeneralErrorInformation>"
                + new GeneralErrorInformation().GetSerialization() + "</GeneralErrorInformation><ExceptionErrorInformations>" + new ExceptionErrorInformationList().GetSerialization()
                + "</ExceptionErrorInformations><EnvironmentErrorInformation>" + new EnvironmentErrorInformation().GetSerialization() + "</EnvironmentErrorInformation></ErrorInformation>"));
            string sOptionsPath = Path.Combine(m_sFolder, "BaseCampAdvancedOptions.xml");
            BaseCampAdvancedOptions oOptions = new BaseCampAdvancedOptions();
            oOptions.EmailAddressesToSendError.Add("ops@site.example");
            oOptions.WriteConfig(sOptionsPath, oLog);
            string sOnDemandPath = Path.Combine(m_sFolder, ClientIntegrationOnDemandConfig.CONFIG_FILE);
            new ClientIntegrationOnDemandConfig("Acme", "\\srv\\Integration").WriteConfig(sOnDemandPath);
            string sFilesPath = Path.Combine(m_sFolder, BaseCampIntegrationFileList.CONFIG_FILE);
            BaseCampIntegrationFileList oFiles = new BaseCampIntegrationFileList();
            // FileName is set through the indexer after Add, on the same object the list holds.
            oFiles.Add(new BaseCampIntegrationFile());
            oFiles[0].FileName = "Integration.dll";
            oFiles.WriteConfig(sFilesPath);

            // Each OpenRead keeps a read handle open for the whole block. A loader that asked for
            // write or exclusive access would fail to open the file here.
            using (File.OpenRead(sGuidPath))
            using (File.OpenRead(sReportPath))
            using (File.OpenRead(sOptionsPath))
            using (File.OpenRead(sOnDemandPath))
            using (File.OpenRead(sFilesPath))
            {
                Assert.Equal(gInstall, SharedFunctions.ReadInstallGUID(sGuidPath));
                ErrorInformation oReport = new ErrorInformation();
                oReport.LoadFromFile(sReportPath);
                Assert.Equal(gInstall, oReport.InstallGuid);
                // GetEmailAddressesToSendError is a static call that reads only the address list
                // from the options file.
                Assert.Equal(new[] { "ops@site.example" }, BaseCampAdvancedOptions.GetEmailAddressesToSendError(sOptionsPath, oLog));
                BaseCampAdvancedOptions oRead = new BaseCampAdvancedOptions();
                Assert.True(oRead.LoadFromConfig(sOptionsPath, oLog));
                ClientIntegrationOnDemandConfig oOnDemand = new ClientIntegrationOnDemandConfig();
                oOnDemand.LoadFromConfig(sOnDemandPath);
                Assert.Equal("Acme", oOnDemand.ClientName);
                BaseCampIntegrationFileList oFilesRead = new BaseCampIntegrationFileList();
                oFilesRead.LoadFromConfig(sFilesPath);
                Assert.Equal("Integration.dll", Assert.Single(oFilesRead).FileName);
            }
        }

        [Fact]
        public void InstalledAppSizeReadsBackUnderAnotherCulture()
        {
            // The current culture is saved so the finally block can restore it for later tests on
            // this thread.
            CultureInfo oCulture = Thread.CurrentThread.CurrentCulture;
            InstalledParadigmApp oApp = new InstalledParadigmApp();
            oApp.SizeMB = 2.5;
            StringBuilder sb = new StringBuilder();
            try
            {
                // de-DE writes 2.5 with a comma as the decimal separator. Writing under it and
                // reading under en-US shows the size is stored in a form that does not depend on
                // culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                using (XmlWriter oWriter = XmlWriter.Create(sb))
                    oApp.GetSerialization(oWriter);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                InstalledParadigmApp oRead = new InstalledParadigmApp();
                oRead.LoadSerialization(sb.ToString());
                Assert.Equal(2.5, oRead.SizeMB);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = oCulture;
            }
        }

        [Fact]
        public void QuickSearchFindsClientUnderProgramFilesX86InBackslashForm()
        {
            string sClient = Path.Combine(m_sFolder, "clients", "Acme");
            Directory.CreateDirectory(sClient);
            File.WriteAllText(Path.Combine(sClient, "ParadigmPlus.exe"), string.Empty);
            // An empty second executable sits next to the client exe; the search should notice it
            // and set FenevisionExists.
            File.WriteAllText(Path.Combine(sClient, "Fenevision.exe"), string.Empty);
            string sOld = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            // The search is pointed at the test folder through ProgramFiles(x86). The finally
            // block restores the old value, and restoring null removes the variable if it was
            // unset.
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", Path.Combine(m_sFolder, "clients"));
            BaseCampAppInfo oInfo = new BaseCampAppInfo();
            try
            {
                // The last argument is the folder where the search saves app info, as the check on
                // BaseCampInfo.enc below shows.
                DirSearch oSearch = new DirSearch(true, new LogFile(Path.Combine(m_sFolder, "error.log")), oInfo, m_sFolder);
                oSearch.Run();

                // Only the client exe is reported as a client file, not the other executable.
                string sFound = Assert.Single(oSearch.ClientFiles);
                // Found paths always use backslashes whatever the platform separator, so the
                // expected path is converted the same way.
                Assert.Equal(Path.Combine(sClient, "ParadigmPlus.exe").Replace(Path.DirectorySeparatorChar, '\\'), sFound);
                Assert.True(oInfo.FenevisionExists);
                Assert.True(File.Exists(Path.Combine(m_sFolder, "BaseCampInfo.enc")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ProgramFiles(x86)", sOld);
            }
        }
    }
}
