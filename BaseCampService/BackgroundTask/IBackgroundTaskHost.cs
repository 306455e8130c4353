using System;

namespace BaseCampService.BackgroundTask
{
    /// <summary>
    /// Holds one background task for the task manager, which restarts it when it is no longer alive.
    /// </summary>
    public interface IBackgroundTaskHost : IBaseCampBackgroundTask, IDisposable
    {
        void Restart();
    }
}
