/*
 * Base class for a plugin task that is passed across app domain boundaries by reference, since it
 * derives from MarshalByRefObject. The public Start, Stop, GetStatus and IsAlive members first
 * check that Configuration is set, then call the abstract On* hooks a subclass supplies. Setting
 * Configuration runs Initialize, but only while the task is not started, so a host must assign it
 * before Start. The logging helpers write only when DebugLog or ErrorLog has been assigned and
 * otherwise do nothing.
 */
using System;

namespace BaseCampService.BackgroundTask
{
    public abstract class ABaseCampBackgroundTask : MarshalByRefObject, IBaseCampBackgroundTask
    {
        #region Interface Methods
        public BaseCampBackgroundTaskConfiguration Configuration
        {
            get { return m_oConfiguration; }
            set
            {
                // While the task is started, assignments are silently dropped, so the
                // configuration and the state built by Initialize stay unchanged until Stop.
                if (!m_bStarted)
                {
                    m_oConfiguration = value;
                    Initialize();
                }
            }
        }
        public BaseCampCommon.LogFile DebugLog { get; set; }
        public BaseCampCommon.LogFile ErrorLog { get; set; }
        public string GetStatus()
        {
            if (Configuration != null)
                return OnGetStatus();
            return "Plugin not initialized.";
        }
        public bool IsAlive()
        {
            if (Configuration != null)
                return OnIsAlive();
            return false;
        }
        public void Start()
        {
            if (Configuration != null)
            {
                // m_bStarted is set only after OnStart returns, so if OnStart throws, the task
                // still counts as not started and Configuration can still be replaced.
                OnStart();
                m_bStarted = true;
            }
            else
                throw new Exception("Plugin must be configured before it is run.");
        }
        public void Stop()
        {
            if (Configuration != null)
            {
                OnStop();
                m_bStarted = false;
            }
            else
                throw new Exception("Plugin must be configured before it is stopped.");
        }
        #endregion

        private bool m_bStarted = false;
        private BaseCampBackgroundTaskConfiguration m_oConfiguration;

        protected ABaseCampBackgroundTask()
        {
            
        }

        protected abstract void Initialize();
        /// <summary>
        /// The message goes through string.Format, so literal braces in it must be doubled.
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
        protected void LogError(string message, params object[] args)
        {
            if (ErrorLog != null)
                ErrorLog.Write(string.Format(message, args));
        }
        protected void LogError(string message)
        {
            if (ErrorLog != null)
                ErrorLog.Write(message);
        }
        protected void LogError(Exception error)
        {
            if (ErrorLog != null)
                ErrorLog.Write(error);
        }
        protected abstract string OnGetStatus();
        protected abstract bool OnIsAlive();
        protected abstract void OnStart();
        protected abstract void OnStop();
    }
}
