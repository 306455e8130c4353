/*
 * Runs one plugin class in its own AppDomain and restarts it after failures or when its DLLs
 * change. The constructor records the plugin's directory, assembly name and class, and watches
 * that directory and its subdirectories for created or changed .dll files; each event re-arms a
 * one-shot timer whose callback calls Stop and then Start. Start creates a shadow-copying domain,
 * instantiates the class there as an IBaseCampBackgroundTask proxy and hands it the configuration
 * and logs; Stop stops the task and unloads the domain. Unhandled exceptions in the domain are
 * counted against a threshold, with a timer that lowers the count over time; the result decides
 * between restarting and stopping.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using System.Xml.Serialization;
using System.Threading;

namespace BaseCampService.BackgroundTask
{
    [Serializable]
    public class AppDomainBackgroundTaskHost : IBackgroundTaskHost, IBaseCampBackgroundTask, IDisposable
    {
        #region Interface methods
        public BaseCampBackgroundTaskConfiguration Configuration
        {
            get { return m_oConfiguration; }
            set
            {
                // The value reaches the plugin only when Start creates a new domain, so a task
                // that is already running keeps its earlier configuration.
                m_oConfiguration = value;
                if (m_oConfiguration != null)
                {
                    // The settings override the restart threshold and the decay period in
                    // milliseconds; if a value fails to parse, TryParse writes 0 into the field,
                    // and a threshold of 0 turns every unhandled exception into a Stop.
                    if (m_oConfiguration.Contains("ExceptionRestartCount"))
                        lock (m_oExceptionRestartLock)
                            int.TryParse(m_oConfiguration["ExceptionRestartCount"].Value, out m_iExceptionRestartThreshold);
                    if (m_oConfiguration.Contains("ExceptionExpireTime"))
                        lock (m_oExceptionRestartLock)
                            int.TryParse(m_oConfiguration["ExceptionExpireTime"].Value, out m_iExceptionExpireTime);
                }
            }
        }
        public BaseCampCommon.LogFile DebugLog { get; set; }
        public BaseCampCommon.LogFile ErrorLog { get; set; }
        public void Dispose()
        {
            Stop();
            m_oWatcher.Dispose();
            m_oFileWatcherRestartTimer.Dispose();
        }
        public string GetStatus()
        {
            if (m_oTask != null)
                return m_oTask.GetStatus();
            return "Plugin is not running.";
        }
        public bool IsAlive()
        {
            // Any failure while calling into the plugin domain is reported as not alive instead of
            // being thrown.
            if (Configuration != null && m_oDomain != null && m_oTask != null)
            {
                try
                {
                    return m_oTask.IsAlive();
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }
        public void Restart()
        {
            Stop();
            Start();
        }
        public void Start()
        {
            // A Start that arrives while this flag is set returns without doing anything; the flag
            // also makes ExceptionRestart skip exceptions raised during startup.
            if (!m_bStarting)
            {
                m_bStarting = true;
                try
                {
                    // An existing domain is reused, so only the first Start after a Stop creates a
                    // new domain and proxy.
                    if (m_oDomain == null)
                    {
                        var oSetup = new AppDomainSetup();
                        oSetup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
                        // Shadow copying loads copies of the assemblies, so the files in the
                        // plugin directory can be overwritten while the plugin runs, which the
                        // file watcher relies on.
                        oSetup.ShadowCopyFiles = "true";
                        m_oDomain = AppDomain.CreateDomain("Plugin", null, oSetup);
                        m_oDomain.AssemblyResolve += Domain_AssemblyResolve;
                        m_oDomain.UnhandledException += Domain_UnhandledException;
                        // If the created object does not implement IBaseCampBackgroundTask, the
                        // cast yields null and the next member access throws, which the catch
                        // below handles.
                        m_oTask = m_oDomain.CreateInstanceAndUnwrap(m_sAssemblyName, m_sClass) as IBaseCampBackgroundTask;
                        if (Configuration != null)
                            m_oTask.Configuration = Configuration;
                        m_oTask.DebugLog = DebugLog;
                        m_oTask.ErrorLog = ErrorLog;
                    }
                    m_oTask.Start();
                }
                catch (Exception ex)
                {
                    // Tears down any partly created domain so that the next Start builds a new
                    // one.
                    Stop();
                    LogDebug("Error encountered when attempting to create app domain for plugin {0}. See error log for details.", m_sClass);
                    LogError(ex);
                }
                m_bStarting = false;
            }
        }

        public void Stop()
        {
            // While this flag is set, ExceptionRestart ignores unhandled exceptions raised during
            // unload.
            m_bStopping = true;
            if (m_oTask != null)
            {
                try
                {
                    // Failures from the plugin's Stop and from unloading are swallowed, so the
                    // fields are always cleared.
                    m_oTask.Stop();
                }
                catch
                {
                }
                m_oTask = null;
            }
            if (m_oDomain != null)
            {
                try
                {
                    m_oDomain.UnhandledException -= Domain_UnhandledException;
                    AppDomain.Unload(m_oDomain);
                }
                catch
                {
                }
                m_oDomain = null;
            }
            m_bStopping = false;
        }
        /// <summary>
        /// Logging failures are swallowed so they cannot break the start, stop and restart paths.
        /// </summary>
        protected void LogDebug(string message)
        {
            try
            {
                if (DebugLog != null)
                    DebugLog.Write(message);
            }
            catch
            {
            }
        }
        protected void LogDebug(string message, params object[] args)
        {
            try
            {
                if (DebugLog != null)
                    DebugLog.Write(string.Format(message, args));
            }
            catch
            {
            }
        }
        protected void LogError(Exception error)
        {
            try
            {
                if (ErrorLog != null)
                    ErrorLog.Write(error);
            }
            catch
            {
            }
        }
        protected void LogError(string message, params object[] args)
        {
            try
            {
                if (ErrorLog != null)
                    ErrorLog.Write(string.Format(message, args));
            }
            catch
            {
            }
        }
        protected void LogError(string message)
        {
            try
            {
                if (ErrorLog != null)
                    ErrorLog.Write(message);
            }
            catch
            {
            }
        }
        #endregion

        #region Private/Protected Members/Methods
        private AppDomain m_oDomain;
        private Timer m_oExceptionTimer;
        private Timer m_oFileWatcherRestartTimer;
        private IBaseCampBackgroundTask m_oTask;
        private FileSystemWatcher m_oWatcher;
        private string m_sAssemblyName;
        private string m_sBasePath;
        private string m_sClass;
        private bool m_bStarting = false;
        private bool m_bStopping = false;
        private BaseCampBackgroundTaskConfiguration m_oConfiguration;

        private int m_iExceptionExpireTime = (int)TimeSpan.FromHours(1).TotalMilliseconds;
        private int m_iExceptionRestartCounter = 0;
        private int m_iExceptionRestartThreshold = 10;
        private int m_iRestartDelay = (int)TimeSpan.FromHours(1).TotalMilliseconds; // 1 hour

        private object m_oExceptionRestartLock = new object();

        public AppDomainBackgroundTaskHost(string assemblyPath, string className)
        {
            // For a path such as ...\Plugins\Foo.dll, the base path is ...\Plugins and the
            // assembly name is Foo, which is what CreateInstanceAndUnwrap takes.
            m_sBasePath = new FileInfo(assemblyPath).Directory.FullName;
            m_sAssemblyName = Path.GetFileNameWithoutExtension(assemblyPath);
            m_sClass = className;
            m_oWatcher = new FileSystemWatcher(m_sBasePath, "*.dll");
            m_oWatcher.IncludeSubdirectories = true;
            m_oWatcher.Changed += Watcher_Changed;
            m_oWatcher.Created += Watcher_Created;
            m_oWatcher.EnableRaisingEvents = true;
            // This constructor leaves the timer unarmed until a watcher event sets its due time.
            m_oFileWatcherRestartTimer = new Timer(UpdatePlugin);
        }
        /// <summary>
        /// For a request named "Foo.Bar, Version=..." it looks for Foo.Bar.dll in the plugin
        /// directory, with Foo.Bar.pdb symbols if present, and then in each ';'-separated
        /// RelativeSearchPath entry under that directory; it returns null when no file is found, so
        /// the load fails.
        /// </summary>
        private Assembly Domain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var domain = (AppDomain)sender;
            Assembly oAssembly = null;
            var sAsmFile = new AssemblyName(args.Name).Name + ".dll";
            var sPdbFile = Path.Combine(m_sBasePath, new AssemblyName(args.Name).Name + ".pdb");
            var sAsmPath = Path.Combine(m_sBasePath, sAsmFile);
            if (File.Exists(sAsmPath))
            {
                if (File.Exists(sPdbFile))
                    oAssembly = domain.Load(LoadFile(sAsmPath), LoadFile(sPdbFile));
                else
                    oAssembly = domain.Load(LoadFile(sAsmPath));
            }
            else if (!string.IsNullOrEmpty(domain.RelativeSearchPath))
            {
                foreach (var path in domain.RelativeSearchPath.Split(';'))
                {
                    sAsmPath = Path.Combine(m_sBasePath, Path.Combine(path, sAsmFile));
                    if (File.Exists(sAsmPath))
                    {
                        oAssembly = domain.Load(LoadFile(sAsmPath));
                        break;
                    }
                }
            }
            return oAssembly;
        }

        private void Domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ExceptionRestart((Exception)e.ExceptionObject);
        }


        private void ExceptionRestart(Exception e)
        {
            LogDebug("Unhandled error encountered in plugin {0}. See error log for details.", m_sClass);
            LogError(e);
            // Exceptions raised during Start or Stop are not counted, because those paths tear
            // down the domain themselves.
            if (!m_bStopping && !m_bStarting)
            {
                if (m_oExceptionTimer == null)
                    m_oExceptionTimer = new Timer(ExceptionTimerAction);

                lock (m_oExceptionRestartLock)
                    m_iExceptionRestartCounter++;
                // Resetting both due time and period delays the next decrement by a full expire
                // time after every new exception.
                m_oExceptionTimer.Change(m_iExceptionExpireTime, m_iExceptionExpireTime);
                // With the default threshold of 10, a count of 9 still restarts, but the next
                // exception inside the decay window makes it 10, and the plugin is stopped and
                // stays stopped until a DLL change restarts it.
                if (ShouldRestart())
                    Restart();
                else
                    Stop();
            }
        }

        private void ExceptionTimerAction(object state)
        {
            lock (m_oExceptionRestartLock)
            {
                // Each tick removes one counted exception; once the count is zero, the timer is
                // switched off until the next exception.
                if (m_iExceptionRestartCounter > 0)
                {
                    m_iExceptionRestartCounter--;
                }
                else
                {
                    m_oExceptionTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
        }
        /// <summary>
        /// Reads the whole file into memory so that the domain loads the assembly from bytes and
        /// not from the file on disk.
        /// </summary>
        private static byte[] LoadFile(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open);
            byte[] buffer = new byte[(int)fs.Length];
            fs.Read(buffer, 0, buffer.Length);
            fs.Close();
            return buffer;
        }
        private bool ShouldRestart()
        {
            lock (m_oExceptionRestartLock)
                return m_iExceptionRestartCounter < m_iExceptionRestartThreshold;
        }
        /// <summary>
        /// Runs on a timer thread; the full Stop and Start create a new domain that picks up the
        /// replaced DLLs.
        /// </summary>
        private void UpdatePlugin(object state)
        {
            LogDebug("Update detected for plugin {0}. Restarting.", m_sClass);
            this.Stop();
            this.Start();
        }

        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            LogDebug("File in plugin directory changed. Restarting plugin {0} in one minute.", m_sClass);
            // The infinite period makes the timer one-shot, and each new event pushes the due time
            // back, so a burst of file writes produces a single restart m_iRestartDelay after the
            // last event.
            m_oFileWatcherRestartTimer.Change(m_iRestartDelay, Timeout.Infinite);
        }

        private void Watcher_Created(object sender, FileSystemEventArgs e)
        {
            LogDebug("File in plugin directory created. Restarting plugin {0} in one minute.", m_sClass);
            m_oFileWatcherRestartTimer.Change(m_iRestartDelay, Timeout.Infinite);
        }
        #endregion
    }
}
