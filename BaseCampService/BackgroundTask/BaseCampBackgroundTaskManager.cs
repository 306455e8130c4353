/*
 * Runs a set of background task hosts built from a tasks XML document and keeps them started,
 * stopped and restarted. Load creates an AppDomainBackgroundTaskHost for each task that has both
 * an assembly and a class, keyed by the task's configuration ID. Start starts every host, plus a
 * monitor thread that once a minute restarts any host found not alive. The InsertItem, RemoveItem
 * and SetItem overrides keep hosts added or removed later in step with the running state. Load,
 * Start, Stop, Dispose, the overrides and the monitor all lock on the manager itself; the lock is
 * reentrant, so Add inside Load's lock does not deadlock.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Threading;
using BaseCampCommon;

namespace BaseCampService.BackgroundTask
{
    [Serializable()]
    public class BaseCampBackgroundTaskManager : KeyedCollection<string, IBackgroundTaskHost>, IDisposable
    {
        private Thread m_oMonitor = null;
        /// <summary>
        /// Delay between monitor passes: one minute, 60000 ms.
        /// </summary>
        private int m_iMonitorInterval = (int)(TimeSpan.FromMinutes(1)).TotalMilliseconds;
        /// <summary>
        /// True between a successful Start and a Stop. The collection overrides read it to decide
        /// whether added, removed or replaced hosts must be started or stopped.
        /// </summary>
        private bool m_bStarted = false;
        public BaseCampBackgroundTaskManager() { }
        public BaseCampBackgroundTaskManager(LogFile debugLog, LogFile errorLog, string xml) : this()
        {
            DebugLog = debugLog;
            ErrorLog = errorLog;
            
            Load(xml);
        }

        #region Properties
        public LogFile DebugLog { get; set; }
        public LogFile ErrorLog { get; set; }
        #endregion

        #region Interface Implementations
        /// <summary>
        /// Hosts are disposed and then cleared without going through RemoveItem, so the manager
        /// does not stop them here.
        /// </summary>
        public void Dispose()
        {
            if (m_oMonitor != null)
                m_oMonitor.Abort();
            m_oMonitor = null;

            lock (this)
            {
                foreach (IBackgroundTaskHost item in this)
                {
                    item.Dispose();
                }

                this.Clear();
            }
        }
        #endregion

        #region Public Methods

        public void Load(string xml) {
            if (!string.IsNullOrEmpty(xml))
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(xml);
                XmlNode tasksNode = document.SelectSingleNode("tasks");
                if (tasksNode != null)
                {
                    lock (this)
                    {
                        foreach (XmlNode taskNode in tasksNode.SelectNodes("task"))
                        {
                            BaseCampBackgroundTaskConfiguration config = new BaseCampBackgroundTaskConfiguration(taskNode);
                            // Tasks lacking an assembly or a class are skipped silently. The
                            // configuration always has an ID here, because it fills an empty one
                            // with a new Guid.
                            if (!string.IsNullOrEmpty(config.Assembly) && !string.IsNullOrEmpty(config.Class))
                            {
                                IBackgroundTaskHost host = new AppDomainBackgroundTaskHost(config.Assembly, config.Class);
                                host.Configuration = config;
                                host.DebugLog = DebugLog;
                                host.ErrorLog = ErrorLog;

                                // Add goes through InsertItem, so a host loaded while the manager
                                // is started starts at once.
                                Add(host);
                            }
                        }
                    }
                }

            }
        }
        public void Restart()
        {
            Stop();
            Start();
        }

        /// <summary>
        /// m_bStarted becomes true even with no hosts, so that a later Add starts its host and
        /// creates the monitor thread.
        /// </summary>
        public void Start()
        {
            try
            {
                lock (this)
                {
                    if (this.Count > 0)
                    {
                        foreach (IBackgroundTaskHost item in this)
                        {
                            if (item.Configuration != null)
                                LogDebug("Starting task {0} ({1}).", item.Configuration.Class, item.Configuration.ID);
                            else
                                LogDebug("Starting task {0}.", item.GetType());
                            item.Start();
                        }

                        m_oMonitor = new Thread(new ThreadStart(Monitor));
                        m_oMonitor.Start();
                    }
                }

                m_bStarted = true;
            }
            catch (Exception ex)
            {
                // On any failure the partial start is undone by Stop and the original exception is
                // rethrown; errors while logging or stopping are swallowed so they cannot replace
                // it.
                try
                {
                    LogDebug("Error encountered when attempting to start the plugin manager. See error log for details.");
                    LogError(ex.ToString());
                    Stop();
                }
                catch { }
                
                m_bStarted = false;
                throw;
            }
        }

        public void Stop()
        {
            lock (this)
            {
                // The monitor is aborted and cleared first, so a later Start creates a fresh
                // thread.
                if (m_oMonitor != null)
                    m_oMonitor.Abort();
                m_oMonitor = null;
                if (Count > 0)
                {
                    foreach (IBackgroundTaskHost item in this)
                    {
                        if (item.Configuration != null)
                            LogDebug("Stopping task {0} ({1}).", item.Configuration.Class, item.Configuration.ID);
                        else
                            LogDebug("Stopping task {0}.", item.GetType());
                        item.Stop();
                    }
                }
            }

            m_bStarted = false;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// When the manager is started, the new host is started right away, after it is already in
        /// the collection.
        /// </summary>
        protected override void InsertItem(int index, IBackgroundTaskHost item)
        {
            if (item.Configuration != null)
                LogDebug("Added task {0} as {1}.", item.Configuration.Class, item.Configuration.ID);
            else
                LogDebug("Added task {0}.", item.GetType());
            
            lock (this)
            {
                base.InsertItem(index, item);
                if (m_bStarted)
                {
                    item.Start();
                    // A manager started with no tasks has no monitor yet.
                    if (m_oMonitor == null)
                    {
                        m_oMonitor = new Thread(new ThreadStart(Monitor));
                        m_oMonitor.Start();
                    }
                }
            }
        }

        /// <summary>
        /// The host is removed first and then stopped only when the manager is started. A failure
        /// in Stop is logged, not thrown, so the removal stands.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            lock (this)
            {
                IBackgroundTaskHost host = this[index];
                base.RemoveItem(index);
                try
                {
                    if (m_bStarted)
                        host.Stop();
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }
            }
        }

        /// <summary>
        /// Replacing a host while started stops the old host and starts the new one; an exception
        /// from either propagates after the replacement is already stored.
        /// </summary>
        protected override void SetItem(int index, IBackgroundTaskHost item)
        {
            lock (this)
            {
                IBackgroundTaskHost host = this[index];
                base.SetItem(index, item);
                if (m_bStarted)
                {
                    host.Stop();
                    item.Start();
                }
            }
        }

        /// <summary>
        /// Hosts are keyed by Configuration.ID, so two hosts with the same ID cannot both be held;
        /// KeyedCollection throws ArgumentException on the second.
        /// </summary>
        protected override string GetKeyForItem(IBackgroundTaskHost item)
        {
            return item.Configuration.ID;
        }

        #region Logging
        /// <summary>
        /// Each logging method does nothing when its log is null; the params overloads first format
        /// the message with string.Format.
        /// </summary>
        protected void LogDebug(string message, params object[] args)
        {
            if (DebugLog != null)
                DebugLog.Write(string.Format(message, args));
        }

        protected void LogDebug(string message)
        {
            if (DebugLog != null)
                DebugLog.Write(message);
        }

        protected void LogError(string message)
        {
            if (ErrorLog != null)
                ErrorLog.Write(message);
        }

        protected void LogError(string message, params object[] args)
        {
            if (ErrorLog != null)
                ErrorLog.Write(string.Format(message, args));
        }

        protected void LogError(Exception error)
        {
            if (ErrorLog != null)
                ErrorLog.Write(error);
        }
        #endregion

        #endregion

        #region Private Methods
        /// <summary>
        /// Each pass sleeps, then, under the lock, restarts every host whose IsAlive is false. An
        /// exception ends the rest of that pass and is written to the Windows event log and the log
        /// files; the next pass runs after another interval.
        /// </summary>
        private void Monitor()
        {
            try
            {
                // An abort from Stop or Dispose raises ThreadAbortException, which the runtime
                // re-raises past the inner catch, so it reaches the outer catch and ends the
                // thread quietly.
                while (true)
                {
                    Thread.Sleep(m_iMonitorInterval);
                    try
                    {
                        lock (this)
                        {
                            foreach (IBackgroundTaskHost item in this)
                            {
                                if (!item.IsAlive())
                                {
                                    if (item.Configuration != null)
                                        LogDebug("Restarting task {0} ({1}).", item.Configuration.Class, item.Configuration.ID);
                                    else
                                        LogDebug("Restarting task {0}.", item.GetType());
                                    item.Restart();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.EventLog.WriteEntry("BaseCampMonitor", string.Format("Error when attempting to restart plugin. {0}", ex.ToString()));
                        LogDebug("Error when attempting to restart plugin. See error log for details.");
                        LogError(ex);
                    }

                }
            }
            catch(ThreadAbortException) { }
        }
        #endregion

        

    }
}
