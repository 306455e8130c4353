/*
 * Runs the service's periodic jobs. OnStart loads the install GUID, the web-service URL, the
 * advanced options, the client list and BaseCampInfo.enc, in that order, because the background
 * task manager and the timers are built from those values. Each enabled job then gets a
 * thread-pool timer that calls RunJob with its TimerObjects value. RunJob holds one lock, so at
 * most one job runs at a time. OnStop sets the stopping flag and disposes the timers. It then
 * waits on the same lock, so a job already inside RunJob can finish or see the flag before
 * shutdown completes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Xml;
using BaseCampCommon;
using BaseCampService.BackgroundTask;

namespace BaseCampService
{
    /// <summary>
    /// The Base Camp service: reads the install's settings and client list at start, starts the
    /// background tasks and runs each job on its own timer, first after StartupDelayMinutes.
    /// </summary>
    public class MainService : ServiceBase
    {
        /// <summary>
        /// The name the installer registers the service under.
        /// </summary>
        public const string SERVICE_NAME = "Northwind Base Camp";

        // Period of the jobs that check on each tick whether they have work; the autoloader runs
        // every AutoloaderFrequencyHours.
        private static readonly TimeSpan CHECK_INTERVAL = TimeSpan.FromHours(1);
        /// <summary>
        /// Longest wait, in milliseconds, that OnStop gives a running job to release the job lock;
        /// 30000 is 30 seconds.
        /// </summary>
        private const int STOP_TIMEOUT_MS = 30000;

        /// <summary>
        /// Set by the constructor so the static WriteRemoteError can reach the instance's install
        /// GUID, error log and URL; that method needs a constructed service.
        /// </summary>
        private static MainService m_oService;

        private LogFile m_oErrorLog;
        private LogFile m_oDebugLog;
        private LogFile m_oAutoloaderLog;
        private LogFile m_oIntegrationLog;
        private string m_sAppPath;
        /// <summary>
        /// Stays Guid.Empty until OnStart reads the InstallGUID file.
        /// </summary>
        private Guid m_gInstallGuid = Guid.Empty;
        /// <summary>
        /// Stays empty until OnStart reads DevConfig.xml; empty is also what ReadWebServicesURL
        /// returns when the file or node is missing.
        /// </summary>
        private string m_sWebServices = string.Empty;
        private BaseCampAdvancedOptions m_oOptions;
        private ClientConfigList m_oCCList;
        private BaseCampAppInfo m_oBCInfo;
        private BaseCampBackgroundTaskManager m_oTaskManager;
        private DirSearch m_oSearch;
        /// <summary>
        /// Holding the timers here keeps them referenced while the service runs and lets OnStop
        /// dispose every one of them.
        /// </summary>
        private List<Timer> m_oTimers = new List<Timer>();
        // One job runs at a time, as they share the client list and BaseCampInfo.enc.
        private object m_oJobLock = new object();
        /// <summary>
        /// Set only by OnStop. RunJob and the autoloader loop read it so that no new job or client
        /// run starts once stopping has begun.
        /// </summary>
        private bool m_bStopping = false;

        /// <summary>
        /// Only sets up log files and the static instance; every configuration file is read later,
        /// in OnStart.
        /// </summary>
        public MainService(LogFile ErrorLog, string AppPath)
        {
            ServiceName = SERVICE_NAME;
            m_oErrorLog = ErrorLog;
            m_sAppPath = AppPath;
            // The debug, autoloader history and integration history logs all live in the
            // LOG_DIRECTORY folder under the application path.
            string sLogPath = Path.Combine(AppPath, LogFile.LOG_DIRECTORY);
            m_oDebugLog = new LogFile(Path.Combine(sLogPath, "debug.log"));
            m_oAutoloaderLog = new LogFile(Path.Combine(sLogPath, LogFile.AUTOLOADER_HISTORY_FILE));
            m_oIntegrationLog = new LogFile(Path.Combine(sLogPath, LogFile.INTEGRATION_HISTORY_FILE));
            m_oService = this;
        }

        #region Service Events
        /// <summary>
        /// An exception from any load step is logged and rethrown. ServiceBase then reports that
        /// the start failed, and no timer is created after the failing step.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            try
            {
                // Decrypts the file that ProjectInstaller writes when the install is committed.
                m_gInstallGuid = SharedFunctions.ReadInstallGUID(Path.Combine(m_sAppPath, "InstallGUID"));
                // Reads DevConfig.xml, which the installer can write from a registry value.
                m_sWebServices = ReadWebServicesURL();
                m_oOptions = new BaseCampAdvancedOptions();
                m_oOptions.LoadFromConfig(Path.Combine(m_sAppPath, "BaseCampAdvancedOptions.xml"), m_oErrorLog);
                m_oCCList = new ClientConfigList();
                m_oCCList.LoadFromConfig(Path.Combine(m_sAppPath, ClientConfigList.CONFIG_FILE));
                m_oBCInfo = new BaseCampAppInfo();
                m_oBCInfo.LoadFromConfig(Path.Combine(m_sAppPath, "BaseCampInfo.enc"));

                // The task manager is built from the options just loaded, so it must come after
                // LoadFromConfig.
                m_oTaskManager = new BaseCampBackgroundTaskManager(m_oDebugLog, m_oErrorLog, m_oOptions.BackgroundTaskConfiguration);
                m_oTaskManager.Start();

                // The email queue is the only job that cannot be disabled; its Disabled argument
                // is always false.
                StartTimer(TimerObjects.EmailQueue, false, CHECK_INTERVAL);
                StartTimer(TimerObjects.PerformanceData, m_oOptions.DisablePerformanceProcess, CHECK_INTERVAL);
                // The autoloader period comes from the options. For example, an
                // AutoloaderFrequencyHours of 6 gives one tick every 6 hours after the startup
                // delay. A value of 0 gives a zero period, which makes a System.Threading.Timer
                // fire only once.
                StartTimer(TimerObjects.Autoloader, m_oOptions.DisableAutoloaderProcess, TimeSpan.FromHours(m_oOptions.AutoloaderFrequencyHours));
                StartTimer(TimerObjects.AutoFind, m_oOptions.DisableAutoFindProcess, CHECK_INTERVAL);
                StartTimer(TimerObjects.Integration, m_oOptions.DisableIntegrationProcess, CHECK_INTERVAL);
            }
            catch (Exception ex)
            {
                // Logged here before the rethrow, because the caller only sees the failed start.
                m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Stops the timers, the running search and the background tasks, and waits up to 30
        /// seconds for a running job to end.
        /// </summary>
        protected override void OnStop()
        {
            // The flag is set first, so any timer callback that takes the lock after this point
            // returns without running its job.
            m_bStopping = true;
            // Stopping the search makes RunAutoFind see WasStopped and return before it merges or
            // writes anything.
            if (m_oSearch != null)
                m_oSearch.Stop();
            // Disposing a timer stops future ticks, but a callback already queued can still reach
            // RunJob; the stopping flag covers that case.
            foreach (Timer oTimer in m_oTimers)
                oTimer.Dispose();
            // The task manager is disposed before the wait on the job lock. TryEnter then waits
            // for a running job to release the lock and gives up after STOP_TIMEOUT_MS.
            if (m_oTaskManager != null)
                m_oTaskManager.Dispose();
            // A running job holds the job lock until it ends.
            if (Monitor.TryEnter(m_oJobLock, STOP_TIMEOUT_MS))
                Monitor.Exit(m_oJobLock);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sends an exception to the web services, tagged with this install's GUID and sent to the
        /// configured URL. It is the remote half of RunJob's error handling.
        /// </summary>
        public static void WriteRemoteError(Exception Error)
        {
            DataAccess.WriteRemoteError(Error, false, m_oService.m_gInstallGuid, m_oService.m_oErrorLog, m_oService.m_sWebServices);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The web-service URL of DevConfig.xml; empty (DataAccess's default) without one.
        /// </summary>
        private string ReadWebServicesURL()
        {
            string sFile = Path.Combine(m_sAppPath, "DevConfig.xml");
            if (!File.Exists(sFile))
                return string.Empty;

            XmlDocument oDoc = new XmlDocument();
            // With no resolver, loading the file does not fetch external entities or DTDs.
            oDoc.XmlResolver = null;
            oDoc.Load(sFile);
            // The installer writes DevConfig.xml with this same CONFIGURATION/WebServices shape;
            // surrounding whitespace in the node text is trimmed.
            XmlNode oNode = oDoc.SelectSingleNode("CONFIGURATION/WebServices");
            return oNode == null ? string.Empty : oNode.InnerText.Trim();
        }

        /// <summary>
        /// A disabled job gets no timer at all. For example, with StartupDelayMinutes 5 and a
        /// one-hour period, ticks come 5 minutes after start, then at 1:05, 2:05 and so on.
        /// </summary>
        private void StartTimer(TimerObjects Job, bool Disabled, TimeSpan Period)
        {
            if (!Disabled)
                m_oTimers.Add(new Timer(RunJob, Job, TimeSpan.FromMinutes(m_oOptions.StartupDelayMinutes), Period));
        }

        private void RunJob(object Job)
        {
            // Timer callbacks run on thread-pool threads and can overlap. The lock makes a job
            // that comes due during another job wait its turn.
            lock (m_oJobLock)
            {
                // Checked inside the lock, because OnStop may have set the flag while this thread
                // waited for the lock.
                if (m_bStopping)
                    return;
                try
                {
                    // A value outside the listed cases does nothing.
                    switch ((TimerObjects)Job)
                    {
                        case TimerObjects.EmailQueue:
                            new EmailQueue(m_sAppPath, m_oOptions.EmailQueueMaxSendAttempts, m_gInstallGuid).ProcessQueue();
                            break;
                        case TimerObjects.PerformanceData:
                            new clsPerformanceData(m_oErrorLog, null, m_oDebugLog, m_sAppPath, m_gInstallGuid, m_oCCList, m_sWebServices, m_oBCInfo).Run();
                            break;
                        case TimerObjects.Autoloader:
                            RunAutoloaders();
                            break;
                        case TimerObjects.AutoFind:
                            RunAutoFind();
                            break;
                        case TimerObjects.Integration:
                            RunIntegration();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A failing job is logged locally and sent remotely and is not rethrown, so
                    // its timer keeps ticking and the next period tries again.
                    m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                    WriteRemoteError(ex);
                }
            }
        }

        /// <summary>
        /// Within the autoloader hours, runs the autoloader of each client that has autoloads
        /// enabled and writes one history line per client.
        /// </summary>
        private void RunAutoloaders()
        {
            // The window is compared within one day and both ends are included. For example, with
            // 01:00 to 05:00, a tick at 03:30 runs and a tick at 05:30 returns.
            TimeSpan tsNow = DateTime.Now.TimeOfDay;
            if (tsNow < m_oOptions.AutoloaderStartTime.TimeOfDay || tsNow > m_oOptions.AutoloaderEndTime.TimeOfDay)
                return;

            // If IsAlive throws, that counts as the web services being down.
            bool bWebServicesUp = false;
            try
            {
                bWebServicesUp = DataAccess.IsAlive(m_sWebServices) == ReturnCodes.Success;
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
            }

            foreach (ClientConfig oConfig in m_oCCList)
            {
                // Ends the loop between clients once the service is stopping; the client already
                // running finishes first.
                if (m_bStopping)
                    break;
                if (!oConfig.ProcessAutoloadersEnabled)
                    continue;
                // When the web services are down but the option allows it, the autoloader runs
                // with Throttle false, so no throttling calls are made.
                if (bWebServicesUp || m_oOptions.RunAutoloaderEvenIfWebServicesDown)
                    RunAutoloader(oConfig, bWebServicesUp);
                else
                    m_oAutoloaderLog.Write(AutoloaderExitCodes.CannotConnectToServer, oConfig);
            }

            // The file's current contents are loaded first, so only LastAutoload changes when it
            // is written back. This also runs after the loop breaks on stop.
            m_oBCInfo.LoadFromConfig(Path.Combine(m_sAppPath, "BaseCampInfo.enc"));
            m_oBCInfo.LastAutoload = DateTime.Now;
            m_oBCInfo.WriteConfig(Path.Combine(m_sAppPath, "BaseCampInfo.enc"));
        }

        /// <summary>
        /// Throttling is asked and counted only while the web services answer.
        /// </summary>
        private void RunAutoloader(ClientConfig Rec, bool Throttle)
        {
            // Denied only when the check succeeds, MaxRuns is above 0 and the count has reached
            // it. For example, max 3 with count 3 is denied, max 3 with count 2 runs, and max 0
            // never limits. If the check itself fails, the autoloader still runs.
            if (Throttle)
            {
                int iMaxRuns;
                int iCurrentCount;
                if (DataAccess.CheckForThrottling(out iMaxRuns, out iCurrentCount, Rec, m_oErrorLog, m_sWebServices, m_gInstallGuid) == ReturnCodes.Success
                    && iMaxRuns > 0 && iCurrentCount >= iMaxRuns)
                {
                    m_oAutoloaderLog.Write(AutoloaderExitCodes.BaseCampThrottlingDenial, Rec);
                    return;
                }
                // The count is raised before launch and lowered in the finally block, so it tracks
                // autoloaders that are running now.
                DataAccess.IncrementThrottlingCount(Rec, m_oErrorLog, m_sWebServices, m_gInstallGuid);
            }

            // The client folder is the location up to the last backslash; for example,
            // C:\Apps\Client1\App.exe gives C:\Apps\Client1.
            string sClientDir = Rec.Location.Substring(0, Rec.Location.LastIndexOf("\\"));
            try
            {
                FENMEROLaunchProcessParams oParams = new FENMEROLaunchProcessParams();
                oParams.LocationOfExecutable = sClientDir;
                oParams.WorkingDirectory = sClientDir;
                oParams.UserName = Rec.UserName;
                oParams.Password = Rec.Password;
                oParams.TargetApp = FENMEROProcess.Application.Autoloader;
                FENMEROLaunchProcessResult oResult = FENMEROProcess.Launch(oParams);
                // A history line is written only when the launch succeeds; the process exit code
                // is recorded as an AutoloaderExitCodes value.
                if (oResult.Result == FENMEROLaunchProcessResult.FENMEROLaunchProcessResults.Success)
                    m_oAutoloaderLog.Write((AutoloaderExitCodes)oResult.ExitCode, Rec);
            }
            finally
            {
                if (Throttle)
                    DataAccess.DecrementThrottlingCount(Rec, m_oErrorLog, m_sWebServices, m_gInstallGuid);
                // The PM_Lock file in the client folder is deleted after every attempt, including
                // a failed launch.
                if (File.Exists(sClientDir + "\\PM_Lock"))
                    File.Delete(sClientDir + "\\PM_Lock");
            }
        }

        /// <summary>
        /// Every AutoSearchFrequencyDays, from AutoSearchStartTime on, searches the file system for
        /// clients and merges them into the client list the way the setup's full search does.
        /// </summary>
        private void RunAutoFind()
        {
            // Checked on each hourly tick. For example, with LastAutoFind on the 1st and a
            // frequency of 7 days, the search runs on the first tick on or after the 8th that
            // falls at or after AutoSearchStartTime.
            if (!m_oOptions.EnableAutoSearchFileSystem || DateTime.Now.TimeOfDay < m_oOptions.AutoSearchStartTime.TimeOfDay
                || DateTime.Now.Date < m_oBCInfo.LastAutoFind.Date.AddDays(m_oOptions.AutoSearchFrequencyDays))
                return;

            // Kept in a field so that OnStop can stop a search that is running.
            m_oSearch = new DirSearch(false, m_oErrorLog, m_oBCInfo, m_sAppPath);
            m_oSearch.Run();
            // A stopped search leaves the client list and LastAutoFind unchanged.
            if (m_oSearch.WasStopped)
                return;

            // A candidate is a client if its folder has FENMERO_App.ver and no ServerManifest.xml.
            ClientConfigList oFound = new ClientConfigList();
            foreach (string sClient in m_oSearch.ClientFiles)
            {
                // The client name is the folder just above the file; for example,
                // C:\Apps\Client1\App.exe gives "Client1".
                string sClientDir = sClient.Substring(0, sClient.LastIndexOf("\\"));
                if (File.Exists(sClientDir + "\\FENMERO_App.ver") && !File.Exists(sClientDir + "\\ServerManifest.xml"))
                {
                    ClientConfig oConfig = new ClientConfig();
                    oConfig.Location = sClient;
                    string[] asLocation = sClient.Split('\\');
                    oConfig.ClientName = asLocation[asLocation.Length - 2];
                    string sVersion = string.Empty;
                    // If the version cannot be read, the client is still added but is marked
                    // LowVersion instead of given a version.
                    if (SharedFunctions.CheckVersion(sClientDir + "\\FENMERO_App.ver", ref sVersion))
                        oConfig.Version = sVersion;
                    else
                        oConfig.LowVersion = true;
                    oFound.Add(oConfig);
                }
            }

            // The client list file is rewritten only when MergeLists returns true.
            if (ClientConfigList.MergeLists(m_oCCList, oFound, true))
                m_oCCList.WriteConfig(Path.Combine(m_sAppPath, ClientConfigList.CONFIG_FILE));
            // The search date is saved even when nothing new was found, so the next search waits
            // the full frequency.
            m_oBCInfo.LastAutoFind = DateTime.Now;
            m_oBCInfo.WriteConfig(Path.Combine(m_sAppPath, "BaseCampInfo.enc"));
        }

        /// <summary>
        /// Only a licensed install fetches the integration files and runs the integration framework
        /// for each client, writing one history line per client.
        /// </summary>
        private void RunIntegration()
        {
            // If the license call fails or the install is not licensed, the job returns without
            // writing anything.
            BaseCampIntegrationLicense oLicx = new BaseCampIntegrationLicense();
            if (DataAccess.GetBaseCampIntegrationLicense(ref oLicx, m_oErrorLog, m_gInstallGuid, m_sWebServices) != ReturnCodes.Success || !oLicx.Licensed)
                return;

            BaseCampIntegrationFileList oFiles = new BaseCampIntegrationFileList();
            if (DataAccess.GetBaseCampIntegrationFileList(ref oFiles, false, new string[0], m_oErrorLog, m_gInstallGuid, m_sWebServices) != ReturnCodes.Success)
                return;
            string sIntegrationDir = Path.Combine(m_sAppPath, BaseCampIntegrationFramework.INTEGRATION_DIRECTORY);
            // CreateDirectory does nothing if the folder exists. Each run writes every received
            // file again, replacing files with the same name.
            Directory.CreateDirectory(sIntegrationDir);
            foreach (BaseCampIntegrationFile oFile in oFiles)
                File.WriteAllBytes(Path.Combine(sIntegrationDir, oFile.FileName), oFile.FileData);

            foreach (ClientConfig oConfig in m_oCCList)
            {
                // The client name is quoted so that a name with spaces reaches the framework as
                // one argument.
                ProcessStartInfo oStartInfo = new ProcessStartInfo(Path.Combine(sIntegrationDir, BaseCampIntegrationFramework.INTEGRATION_FRAMEWORK + ".exe"),
                    BaseCampIntegrationFramework.COMMAND_RUN + " \"" + oConfig.ClientName + "\"");
                oStartInfo.UseShellExecute = false;
                using (Process oProcess = Process.Start(oStartInfo))
                {
                    // There is no timeout here, so a framework run that never exits keeps the job
                    // lock and holds back every other job.
                    oProcess.WaitForExit();
                    // Any exit code not listed below is recorded as Error.
                    BaseCampIntegrationFramework.Results eResult = BaseCampIntegrationFramework.Results.Error;
                    switch ((BaseCampIntegrationFramework.IntegrationTaskReturnCode)oProcess.ExitCode)
                    {
                        case BaseCampIntegrationFramework.IntegrationTaskReturnCode.Success:
                            eResult = BaseCampIntegrationFramework.Results.Success;
                            break;
                        case BaseCampIntegrationFramework.IntegrationTaskReturnCode.IntegrationWarning:
                            eResult = BaseCampIntegrationFramework.Results.Warning;
                            break;
                        case BaseCampIntegrationFramework.IntegrationTaskReturnCode.IntegrationNothing:
                            eResult = BaseCampIntegrationFramework.Results.Nothing;
                            break;
                    }
                    m_oIntegrationLog.Write(oConfig.ClientName, oConfig.UserName, eResult, 0);
                }
            }
        }
        #endregion
    }
}
