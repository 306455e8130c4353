using System;

namespace BaseCampService.BackgroundTask
{
    /// <summary>
    /// Severity of a plugin fault, carried by PluginFaultEventArgs.
    /// </summary>
    public enum FaultSeverity
    {
    }
}
