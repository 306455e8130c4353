using System;

namespace BaseCampService.BackgroundTask
{
    /// <summary>
    /// A background task the service runs: configured and given its logs before it starts.
    /// </summary>
    public interface IBaseCampBackgroundTask
    {
        BaseCampBackgroundTaskConfiguration Configuration { get; set; }
        BaseCampCommon.LogFile DebugLog { get; set; }
        BaseCampCommon.LogFile ErrorLog { get; set; }
        string GetStatus();
        bool IsAlive();
        void Start();
        void Stop();
    }
}
