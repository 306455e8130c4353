/*
 * Runs AutoloaderUpdater.exe from the folder of the client given by ClientConfig.Location. If that
 * executable is not present, nothing is started. When the updater runs directly, a PM_Lock file
 * holding the current time is written, then rewritten every minute until the process exits. The
 * lock file is deleted at the end whether or not an error was logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Globalization;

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
            // Location is treated as a file path, so "C:\App\ParadigmPlus.exe" gives "C:\App";
            // with no backslash, LastIndexOf returns -1 and Substring throws outside the try.
            string sClientDir = m_oCC.Location.Substring(0, m_oCC.Location.LastIndexOf("\\"));
            string sExecPath = sClientDir + "\\AutoloaderUpdater.exe";

            try
            {
                if (File.Exists(sExecPath))
                {
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = sExecPath;
                    // With credentials, the updater is started through FENMEROProcess and is not
                    // waited on. No lock file is written in this path.
                    if (!string.IsNullOrEmpty(m_oCC.UserName) && !string.IsNullOrEmpty(m_oCC.Password))
                    {
                        FENMEROLaunchProcessParams Params = new FENMEROLaunchProcessParams();
                        Params.LocationOfExecutable = sClientDir;
                        Params.UserName = m_oCC.UserName;
                        Params.Password = m_oCC.Password;
                        Params.TargetApp = FENMEROProcess.Application.AutoloaderUpdater;
                        // These four arguments are passed in this fixed order.
                        Params.AdditionalParameters.Add("none");
                        Params.AdditionalParameters.Add("1");
                        Params.AdditionalParameters.Add("0");
                        Params.AdditionalParameters.Add("1");
                        FENMEROProcess.Launch(Params);
                    }
                    else
                    {
                        psi.Arguments = string.Empty;
                        psi.WorkingDirectory = sClientDir;
                        using (Process p = Process.Start(psi))
                        {
                            // FileMode.Create replaces any earlier lock, so the file holds only
                            // the latest timestamp.
                            using (StreamWriter sw = new StreamWriter(File.Open(sClientDir + "\\PM_Lock", FileMode.Create)))
                            {
                                sw.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                            }
                            // Setting PriorityClass on a process that has already exited throws,
                            // hence the check.
                            if (!p.HasExited)
                                p.PriorityClass = ProcessPriorityClass.BelowNormal;
                            // WaitForExit returns false after 60 seconds while the updater still
                            // runs, so the stored time stays within about a minute of now.
                            while (p.WaitForExit(60000) == false)
                            {
                                //***** update the lock file
                                using (StreamWriter sw = new StreamWriter(File.Open(sClientDir + "\\PM_Lock", FileMode.Create)))
                                {
                                    sw.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_oErrorLog.Write(e.Message, e.Source, e.StackTrace);
            }

            // This runs outside the try, so the lock is removed after logged errors too, including
            // a lock left by an earlier run.
            if (File.Exists(sClientDir + "\\PM_Lock"))
                File.Delete(sClientDir + "\\PM_Lock");
        }

    }
}
