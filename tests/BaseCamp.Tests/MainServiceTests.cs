/*
 * Runs MainService's jobs end to end in a real install folder, against an HTTP server reached
 * through a proxy and a client executable that exits with a chosen code. Most tests build the
 * service through reflection the way Program does, with SetupErrorLogFile and then the
 * constructor. They call the non-public OnStart, run one timer's job through RunJob, and call
 * OnStop. The hosted tests instead copy the built programs and start them under mono-service.
 * Results are read back from the log folder, BaseCampInfo.enc, the client list file, and folders
 * under BASECAMP_WEB_DATA. Each test instance gets its own root under temp, which Dispose removes
 * after sending SIGTERM to any hosted service still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using BaseCampCommon;
using BaseCampService;
using BaseCampService.BackgroundTask;
using Xunit;

namespace BaseCamp.Tests
{
    /// <summary>
    /// The service's jobs, run by MainService as Program creates it, in an install folder of their own.
    /// </summary>
    public class MainServiceTests : IDisposable
    {
        /// <summary>
        /// mono-service is told through -l to write the service's process id into this file, and
        /// StartHostedService reads the id from it.
        /// </summary>
        private const string LOCK_FILE = "BaseCampService.lock";
        private readonly string m_sRoot = Path.Combine(Path.GetTempPath(), "bc" + Guid.NewGuid().ToString("N"));
        private readonly string m_sAppPath;
        /// <summary>
        /// The built programs are found relative to this folder, in ../ClientApp and ../BaseCamp.
        /// </summary>
        private readonly string m_sBin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Times the service records are compared against this start time, which is taken one
        /// second before the test begins.
        /// </summary>
        private readonly DateTime m_dtStart = DateTime.Now.AddSeconds(-1);

        public MainServiceTests()
        {
            // The install folder is a child of the root, so client folders can sit beside it and
            // be removed along with it.
            m_sAppPath = Path.Combine(m_sRoot, "BaseCamp");
            Directory.CreateDirectory(m_sAppPath);
            // The product's *.example hosts reach the stand-in web server; local addresses go direct.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("BASECAMP_WEB_PORT") ?? "8765"), true);
        }

        public void Dispose()
        {
            string sLock = Path.Combine(m_sAppPath, LOCK_FILE);
            // A lock file still present means a hosted service may be running, so it is sent
            // SIGTERM before the folder goes.
            if (File.Exists(sLock))
                Run("kill", "-TERM " + File.ReadAllText(sLock).Trim(), m_sAppPath);
            // A short pause gives the stopping process time to let go of its files before the
            // recursive delete.
            Thread.Sleep(500);
            Directory.Delete(m_sRoot, true);
        }

        #region Helpers
        private void WriteOptions(string sElements)
        {
            // The root element wraps the given elements, and the file overwrites any earlier
            // options file.
            File.WriteAllText(Path.Combine(m_sAppPath, "BaseCampAdvancedOptions.xml"), "<ClientAdvancedConfig>" + sElements + "</ClientAdvancedConfig>");
        }

        /// <summary>
        /// A client folder holding the client application stand-in, which exits with ExitCode.
        /// </summary>
        private ClientConfig AddClient(int iExitCode)
        {
            ClientConfig oConfig = new ClientConfig();
            // A name built from a GUID gives each client its own folder under the root and its own
            // throttling file on the web server.
            oConfig.ClientName = "C" + Guid.NewGuid().ToString("N");
            oConfig.UserName = "user";
            oConfig.Password = "secret";
            string sDir = Path.Combine(m_sRoot, oConfig.ClientName);
            Directory.CreateDirectory(sDir);
            // The client executable is copied in as Autoloader.exe. The ExitCode file beside it
            // sets the code it returns, and the client exe named in Location is not created here.
            File.Copy(Path.Combine(m_sBin, "..", "ClientApp", "Autoloader.exe"), Path.Combine(sDir, "Autoloader.exe"));
            File.WriteAllText(Path.Combine(sDir, "ExitCode"), iExitCode.ToString());
            // Location uses backslashes, the form the other tests compare against.
            oConfig.Location = Path.Combine(sDir, "ParadigmPlus.exe").Replace('/', '\\');
            ClientConfigList oList = new ClientConfigList();
            oList.Add(oConfig);
            // Writes a client list with this one entry, replacing any list already in the install
            // folder.
            oList.WriteConfig(Path.Combine(m_sAppPath, ClientConfigList.CONFIG_FILE));
            return oConfig;
        }

        private MainService StartService()
        {
            // Program's non-public static SetupErrorLogFile builds the LogFile the constructor
            // takes, so the service gets the same log setup it has when run normally.
            MethodInfo oSetup = typeof(MainService).Assembly.GetType("BaseCampService.Program").GetMethod("SetupErrorLogFile", BindingFlags.NonPublic | BindingFlags.Static);
            MainService oService = new MainService((LogFile)oSetup.Invoke(null, new object[] { m_sAppPath }), m_sAppPath);
            // OnStart is not public, so it is invoked through reflection with an empty argument
            // array.
            Call(oService, "OnStart", new object[] { new string[0] });
            return oService;
        }

        private static void Call(MainService oService, string sMethod, params object[] aArgs)
        {
            // GetMethod looks the method up by name only, so an overloaded name would throw
            // AmbiguousMatchException.
            typeof(MainService).GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oService, aArgs);
        }

        /// <summary>
        /// Starts the service, runs the work of one of its timers and stops it.
        /// </summary>
        private void RunJob(TimerObjects eJob)
        {
            MainService oService = StartService();
            // RunJob receives the timer's enum value boxed into the argument array.
            Call(oService, "RunJob", eJob);
            Call(oService, "OnStop");
        }

        private string ReadLog(string sName)
        {
            string sFile = Path.Combine(m_sAppPath, LogFile.LOG_DIRECTORY, sName);
            // A log that was never written reads as empty, so tests can assert that nothing was
            // logged.
            return File.Exists(sFile) ? File.ReadAllText(sFile) : string.Empty;
        }

        private static string WebData(string sFolder)
        {
            // BASECAMP_WEB_DATA must be set; if it is not, Path.Combine throws on the null.
            return Path.Combine(Environment.GetEnvironmentVariable("BASECAMP_WEB_DATA"), sFolder);
        }

        private BaseCampAppInfo ReadInfo()
        {
            BaseCampAppInfo oInfo = new BaseCampAppInfo();
            oInfo.LoadFromConfig(Path.Combine(m_sAppPath, "BaseCampInfo.enc"));
            return oInfo;
        }

        private static void Run(string sFile, string sArgs, string sDir)
        {
            ProcessStartInfo oStartInfo = new ProcessStartInfo(sFile, sArgs);
            oStartInfo.UseShellExecute = false;
            oStartInfo.WorkingDirectory = sDir;
            // MONO_IOMAP=all lets Mono resolve backslashes and case differences in paths inside
            // the child process, which the backslash paths in the arguments rely on.
            oStartInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Blocks until the child process exits.
            using (Process oProcess = Process.Start(oStartInfo))
                oProcess.WaitForExit();
        }

        /// <summary>
        /// Installs the built programs in the install folder and starts the service as the README says.
        /// </summary>
        private int StartHostedService()
        {
            // File.Copy throws if a file already exists, so this can run only once per install
            // folder.
            foreach (string sFile in Directory.GetFiles(Path.Combine(m_sBin, "..", "BaseCamp")))
                File.Copy(sFile, Path.Combine(m_sAppPath, Path.GetFileName(sFile)));
            // -d sets the working folder and -l the lock file. The assembly path mixes / and \,
            // which MONO_IOMAP resolves.
            Run("mono-service", string.Format("-d:{0} -l:{0}/{1} \"{0}/\\BaseCampService.exe\"", m_sAppPath, LOCK_FILE), m_sAppPath);
            // The service counts as started once the email queue log shows a finished ProcessQueue
            // pass. The wait gives up after 30 seconds and the assert then fails.
            Assert.True(SpinWait.SpinUntil(() => ReadLog("emailqueue.log").Contains("End - ProcessQueue"), 30000));
            return int.Parse(File.ReadAllText(Path.Combine(m_sAppPath, LOCK_FILE)));
        }

        #endregion

        /// <summary>
        /// These options start the service at once and turn off every job except the email queue,
        /// so the hosted tests have a single log entry to wait for.
        /// </summary>
        internal const string ONLY_EMAIL_QUEUE_AT_ONCE = "<StartupDelayMinutes>0</StartupDelayMinutes><DisableAutoloaderProcess>True</DisableAutoloaderProcess>"
            + "<DisableAutoFindProcess>True</DisableAutoFindProcess><DisablePerformanceProcess>True</DisablePerformanceProcess><DisableIntegrationProcess>True</DisableIntegrationProcess>";

        [Fact]
        public void S1_RunsUnderMonoServiceAndStopsOnSigterm()
        {
            WriteOptions(ONLY_EMAIL_QUEUE_AT_ONCE);

            int iPid = StartHostedService();
            // SIGTERM is the signal the hosted service is stopped with.
            Run("kill", "-TERM " + iPid, m_sAppPath);

            // mono-service removes its lock file once OnStop has returned.
            Assert.True(SpinWait.SpinUntil(() => !File.Exists(Path.Combine(m_sAppPath, LOCK_FILE)), 30000));
        }

        [Fact]
        public void R1_RestarterRestartsTheRunningService()
        {
            WriteOptions(ONLY_EMAIL_QUEUE_AT_ONCE);
            int iPid = StartHostedService();
            // An empty RestartService marker file is left for the restarter, which must delete it
            // once it is done.
            File.WriteAllText(Path.Combine(m_sAppPath, "RestartService"), string.Empty);

            // Run waits for the restarter to exit, so the checks below see its finished work.
            Run("mono", "\".\\BaseCampServiceRestarter.exe\"", m_sAppPath);

            Assert.False(File.Exists(Path.Combine(m_sAppPath, "RestartService")));
            int iNewPid = int.Parse(File.ReadAllText(Path.Combine(m_sAppPath, LOCK_FILE)));
            // A different process id in the lock file shows the service was started again rather
            // than left running.
            Assert.NotEqual(iPid, iNewPid);
            Assert.False(Process.GetProcessById(iNewPid).HasExited);
        }

        [Fact]
        public void S2_SendsAQueuedErrorMailToTheRelay()
        {
            string sSubject = "Basecamp Error Occurred " + Guid.NewGuid();
            // The mail is queued through the same static call the programs use. The GUID in the
            // subject lets the test find its own message among others the server has stored.
            EmailQueue.AddMessageToQueue(m_sAppPath, new EmailData("ops@customer.example", "donotreply@vendor.example", sSubject, "body"));
            // A file cut short by a crash does not hold up the mail behind it.
            File.WriteAllText(Path.Combine(m_sAppPath, "EmailQueue", Guid.NewGuid() + ".xml"), "<EmailData><ID>");

            RunJob(TimerObjects.EmailQueue);

            // Both files must be gone: the sent mail and the truncated one.
            Assert.Empty(Directory.GetFiles(Path.Combine(m_sAppPath, "EmailQueue")));
            Assert.Contains(Directory.GetFiles(WebData("mail")), sFile => File.ReadAllText(sFile).Contains("Subject: " + sSubject));
        }

        [Fact]
        public void S3_UploadsAPastDaysPerformanceDataAndDeletesIt()
        {
            ClientConfig oClient = AddClient(0);
            Guid gUser = Guid.NewGuid();
            // Performance data lives in the client folder under BaseCampFiles, in a folder named
            // with the user's GUID.
            string sUserDir = Path.Combine(m_sRoot, oClient.ClientName, "BaseCampFiles", gUser.ToString());
            Directory.CreateDirectory(sUserDir);
            // The file name ends with yesterday's date in MMddyyyy form.
            string sFile = Path.Combine(sUserDir, "AutoloaderPerformanceData_" + DateTime.Now.AddDays(-1).ToString("MMddyyyy"));
            // The content is an empty performance record, serialized and encrypted as the
            // service's own files are.
            File.WriteAllBytes(sFile, new Encryption().Encrypt(new AutoloaderPerformanceData().GetSerialization()));
            // An error report under a folder that is not a user guid is skipped, not the whole run.
            Directory.CreateDirectory(Path.Combine(m_sRoot, oClient.ClientName, "BaseCampFiles", "Shared", "Errors"));
            File.WriteAllText(Path.Combine(m_sRoot, oClient.ClientName, "BaseCampFiles", "Shared", "Errors", "report"), string.Empty);

            RunJob(TimerObjects.PerformanceData);

            Assert.False(File.Exists(sFile));
            Assert.True(ReadInfo().LastPerformanceDataSend > m_dtStart);
            // The server stores what it receives as files, and one of them must carry this user's
            // GUID.
            Assert.Contains(Directory.GetFiles(WebData("performance")), sStored => File.ReadAllText(sStored).Contains(gUser.ToString()));
        }

        [Fact]
        public void S3_WebServicesDownKeepsThePerformanceDataForTheNextRun()
        {
            // DevConfig.xml points the web services at port 9 on the local machine, which these
            // tests treat as unreachable.
            File.WriteAllText(Path.Combine(m_sAppPath, "DevConfig.xml"), "<CONFIGURATION><WebServices>http://127.0.0.1:9/BaseCampWebServices/BaseCampServices.asmx</WebServices></CONFIGURATION>");
            ClientConfig oClient = AddClient(0);
            string sUserDir = Path.Combine(m_sRoot, oClient.ClientName, "BaseCampFiles", Guid.NewGuid().ToString());
            Directory.CreateDirectory(sUserDir);
            string sFile = Path.Combine(sUserDir, "AutoloaderPerformanceData_" + DateTime.Now.AddDays(-1).ToString("MMddyyyy"));
            File.WriteAllBytes(sFile, new Encryption().Encrypt(new AutoloaderPerformanceData().GetSerialization()));

            RunJob(TimerObjects.PerformanceData);

            // After the failed upload the file is still there.
            Assert.True(File.Exists(sFile));
        }

        [Fact]
        public void S4_StartsTheConfiguredPluginTask()
        {
            string sStarted = Path.Combine(m_sRoot, "started");
            // The task entry names this test assembly, the FilePlugin class and its File setting,
            // so starting the task creates the marker file.
            WriteOptions(string.Format("<BackgroundTaskConfiguration><tasks><task><assembly>{0}</assembly><class>{1}</class><config key=\"File\" value=\"{2}\" /></task></tasks></BackgroundTaskConfiguration>",
                Path.Combine(m_sBin, "BaseCamp.Tests.dll"), typeof(FilePlugin).FullName, sStarted));

            MainService oService = StartService();
            // The check runs right after OnStart returns, so plugin tasks must already be started
            // by then.
            bool bStarted = File.Exists(sStarted);
            Call(oService, "OnStop");

            Assert.True(bStarted);
        }

        [Fact]
        public void S5_RunsTheAutoloaderWithTheClientsCredentialsAndCountsTheRun()
        {
            ClientConfig oClient = AddClient((int)AutoloaderExitCodes.NoUpdatesNeeded);

            RunJob(TimerObjects.Autoloader);

            // The stand-in answers LoginFailed (4) when the credentials did not reach it.
            Assert.EndsWith("|5|" + oClient.Location + "|user", ReadLog(LogFile.AUTOLOADER_HISTORY_FILE).TrimEnd());
            // No PM_Lock file may remain in the client folder after the run.
            Assert.False(File.Exists(Path.Combine(m_sRoot, oClient.ClientName, "PM_Lock")));
            Assert.True(ReadInfo().LastAutoload > m_dtStart);
            // The server's throttling count for this client is back at 0 once the run ends.
            Assert.Equal("0", File.ReadAllText(Path.Combine(WebData("throttling"), oClient.ClientName)));
        }

        [Fact]
        public void S5_ThrottlingDenialSkipsTheAutoloader()
        {
            ClientConfig oClient = AddClient(0);
            // Service1 is called directly to fill the client's run slots before the job starts.
            BaseCampService.WebServices.Service1 oServer = new BaseCampService.WebServices.Service1();
            int iMaxRuns;
            int iCount;
            oServer.GetMaxSimultaneousRunsForAppName(oClient.ClientName, out iMaxRuns, out iCount);
            // Raising the current count to the maximum leaves no free slot for the job.
            for (int i = 0; i < iMaxRuns; i++)
                oServer.IncrementCurrentCount(oClient.ClientName);

            RunJob(TimerObjects.Autoloader);

            // The history records 107 in place of the 0 the client would have returned.
            Assert.EndsWith("|107|" + oClient.Location + "|user", ReadLog(LogFile.AUTOLOADER_HISTORY_FILE).TrimEnd());
            oServer.GetMaxSimultaneousRunsForAppName(oClient.ClientName, out iMaxRuns, out iCount);
            // The count is still at the maximum, so the job did not take or release a slot.
            Assert.Equal(iMaxRuns, iCount);
        }

        [Fact]
        public void S5_WebServicesDownWritesCannotConnectWithoutRunningTheAutoloader()
        {
            File.WriteAllText(Path.Combine(m_sAppPath, "DevConfig.xml"), "<CONFIGURATION><WebServices>http://127.0.0.1:9/BaseCampWebServices/BaseCampServices.asmx</WebServices></CONFIGURATION>");
            // The client would exit with 5, so a 5 in the history would mean it had run.
            ClientConfig oClient = AddClient(5);

            RunJob(TimerObjects.Autoloader);

            // The history records 100 in place of the client's 5.
            Assert.EndsWith("|100|" + oClient.Location + "|user", ReadLog(LogFile.AUTOLOADER_HISTORY_FILE).TrimEnd());
            // Only one history line is written.
            Assert.Single(File.ReadAllLines(Path.Combine(m_sAppPath, LogFile.LOG_DIRECTORY, LogFile.AUTOLOADER_HISTORY_FILE)));
        }

        [Fact]
        public void S6_AutoFindAddsTheClientsFoundOnDisk()
        {
            // The search is enabled with a start time of midnight, which has always passed
            // whenever the test runs.
            WriteOptions("<EnableAutoSearchFileSystem>True</EnableAutoSearchFileSystem><AutoSearchStartTime>00:00:00</AutoSearchStartTime>");
            string sDir = Path.Combine(m_sRoot, "Clients", "Acme");
            Directory.CreateDirectory(sDir);
            File.WriteAllText(Path.Combine(sDir, "ParadigmPlus.exe"), string.Empty);
            // The version file next to the client exe supplies the version the search records.
            File.WriteAllText(Path.Combine(sDir, "FENMERO_App.ver"), "4.0.3030.10");

            RunJob(TimerObjects.AutoFind);

            ClientConfigList oList = new ClientConfigList();
            oList.LoadFromConfig(Path.Combine(m_sAppPath, ClientConfigList.CONFIG_FILE));
            // Stored locations use backslashes, so the expected path is converted to the same
            // form.
            ClientConfig oFound = oList.Find(o => o.Location == Path.Combine(sDir, "ParadigmPlus.exe").Replace('/', '\\'));
            // The client name comes from the name of the folder holding the client exe.
            Assert.Equal("Acme", oFound.ClientName);
            Assert.Equal("4.0.3030.10", oFound.Version);
            Assert.True(ReadInfo().LastAutoFind > m_dtStart);
        }

        [Fact]
        public void S7_RefusedIntegrationLicenceEndsTheIntegrationJob()
        {
            WriteOptions(string.Empty);
            AddClient(0);

            RunJob(TimerObjects.Integration);

            // Nothing is written to the error log.
            Assert.Equal(string.Empty, ReadLog("error.log"));
            // The integration folder is not created.
            Assert.False(Directory.Exists(Path.Combine(m_sAppPath, BaseCampIntegrationFramework.INTEGRATION_DIRECTORY)));
            Assert.Equal(string.Empty, ReadLog(LogFile.INTEGRATION_HISTORY_FILE));
        }
    }

    /// <summary>
    /// A plugin task that marks its start in the file its configuration names.
    /// </summary>
    public class FilePlugin : ABaseCampBackgroundTask
    {
        protected override void Initialize() { }
        protected override string OnGetStatus() { return string.Empty; }
        protected override bool OnIsAlive() { return true; }
        /// <summary>
        /// Configuration["File"] is the value of the config element whose key is File in the task
        /// entry S4 writes.
        /// </summary>
        protected override void OnStart() { File.WriteAllText(Configuration["File"].Value, string.Empty); }
        protected override void OnStop() { }
    }
}
