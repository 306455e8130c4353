/*
 * Carries an exception and its FaultSeverity to fault event handlers; Error is fixed at
 * construction, while Severity stays settable.
 */
using System;

namespace BaseCampService.BackgroundTask
{
    public class PluginFaultEventArgs : System.EventArgs
    {
        public FaultSeverity Severity { get; set; }
        public Exception Error { get; private set; }

        public PluginFaultEventArgs(Exception error, FaultSeverity severity)
        {
            Error = error;
            Severity = severity;
        }
    }
}
