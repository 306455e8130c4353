/*
 * Runs the AutoloaderUpdater executable found in the folder of a client's configured location.
 * With stored credentials, it hands the launch to FENMEROProcess. Otherwise it starts the updater
 * itself, lowers its priority and waits for it, rewriting a PM_Lock file with the current time
 * while the updater runs. The lock file is deleted at the end either way, and errors from the
 * launch are logged rather than thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Diagnostics;

namespace BaseCampCommon
{
    public class RepairClient
    {
        private LogFile m_oErrorLog;
        private ClientConfig m_oCC;

        public RepairClient(LogFile ErrorLog, ClientConfig Rec)
        {
            m_oErrorLog = ErrorLog;
            m_oCC = Rec;
        }

        public void Run()
        {
            // Location is treated as a file path and cut at its last backslash, so
            // C:\App\Client.exe gives C:\App. This runs outside the try, so an exception here
            // reaches the caller.
            string sClientDir = m_oCC.Location.Substring(0, m_oCC.Location.LastIndexOf(@"\"));
            string sExecPath = sClientDir + @"\AutoloaderUpdater.exe";

            try
            {
                // If the updater is absent, nothing is started and only the lock cleanup below
                // runs.
                if (File.Exists(sExecPath))
                {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = sExecPath;

                    String argStr = string.Empty;

                    // With credentials, the updater is launched in that user's session through
                    // FENMEROProcess. It is not waited on, and no lock file is written.
                    if (!String.IsNullOrEmpty(m_oCC.UserName) && !String.IsNullOrEmpty(m_oCC.Password))
                    {
                        FENMEROLaunchProcessParams fenmeroParams = new FENMEROLaunchProcessParams();
                        fenmeroParams.LocationOfExecutable = sClientDir;
                        fenmeroParams.UserName = m_oCC.UserName;
                        fenmeroParams.Password = m_oCC.Password;
                        fenmeroParams.TargetApp = FENMEROProcess.Application.AutoloaderUpdater;
                        fenmeroParams.AdditionalParameters.Add("none");
                        fenmeroParams.AdditionalParameters.Add("1");
                        fenmeroParams.AdditionalParameters.Add("0");
                        fenmeroParams.AdditionalParameters.Add("1");
                        FENMEROLaunchProcessResult result = FENMEROProcess.Launch(fenmeroParams);
                    }
                    else
                    {
                        psi.Arguments = argStr;
                        psi.WorkingDirectory = sClientDir;
                        int nProcessExitCode = -1;

                        using (Process oUpdaterProcess = System.Diagnostics.Process.Start(psi))
                        {
                            // The lock is first written right after the start, so it exists for
                            // the whole run.
                            TextWriter tw = new StreamWriter(File.Open(sClientDir + "\\PM_Lock", FileMode.Create));
                            tw.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                            tw.Close();
                            // Setting PriorityClass on a process that has already exited throws,
                            // hence the HasExited check.
                            if (!oUpdaterProcess.HasExited) oUpdaterProcess.PriorityClass = ProcessPriorityClass.BelowNormal;
                            // WaitForExit returns false after 60 seconds without an exit, and the
                            // lock time is rewritten each time. For example, a run of 150 seconds
                            // gets writes at the start, at about 60 s and at about 120 s.
                            while (!oUpdaterProcess.WaitForExit(60000))
                            {
                                tw = new StreamWriter(File.Open(sClientDir + "\\PM_Lock", FileMode.Create));
                                tw.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                                tw.Close();
                            }
                            nProcessExitCode = oUpdaterProcess.ExitCode;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_oErrorLog.Write(e.Message, e.Source, e.StackTrace);
            }

            // Also runs after a logged error and on the credential path, removing any lock left
            // from an earlier run.
            if (File.Exists(sClientDir + @"\PM_Lock")) { File.Delete(sClientDir + @"\PM_Lock"); }
        }
    }
}
