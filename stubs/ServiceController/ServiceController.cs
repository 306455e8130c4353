// Stand-in for System.ServiceProcess.ServiceController, which throws NotImplementedException under Mono on
// Linux. Compiled into each program that controls the service, where it takes the framework's place: it
// drives BaseCampService.exe under mono-service through the lock file that mono-service keeps in the install
// folder (the folder of the program that uses it).
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController
    {
        public const string LOCK_FILE = "BaseCampService.lock";
        private const string SERVICE_FILE = "BaseCampService.exe";

        private string m_sServiceName;
        private string m_sFolder;

        public ServiceController(string name)
        {
            m_sServiceName = name;
            m_sFolder = Path.GetDirectoryName(typeof(ServiceController).Assembly.Location);
        }

        private string LockPath
        {
            get { return Path.Combine(m_sFolder, LOCK_FILE); }
        }

        /// <summary>
        /// Running while the process whose id the lock file holds is alive.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get { return GetProcessId() > 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped; }
        }

        private int GetProcessId()
        {
            int iPid;

            try
            {
                if (!File.Exists(LockPath) || !int.TryParse(File.ReadAllText(LockPath).Trim(), out iPid))
                    return 0;
                Process.GetProcessById(iPid).Dispose();
                return iPid;
            }
            catch (ArgumentException)
            {
                return 0;
            }
        }

        /// <summary>
        /// A lock file left by a process that is gone would stop mono-service from starting, so it is removed first.
        /// Like the service control manager, it refuses to start a service whose program is not there. The
        /// mono-service script splits its arguments at spaces, so the service's name is not passed: mono-service
        /// runs the one service the program defines.
        /// </summary>
        public void Start()
        {
            if (GetProcessId() > 0)
                throw new InvalidOperationException(m_sServiceName + " is already running.");
            if (!File.Exists(Path.Combine(m_sFolder, SERVICE_FILE)))
                throw new InvalidOperationException(m_sServiceName + " cannot be started: " + SERVICE_FILE + " is missing.");
            File.Delete(LockPath);

            ProcessStartInfo oStartInfo = new ProcessStartInfo("mono-service", string.Format("-d:\"{0}\" -l:\"{1}\" \"{0}/\\{2}\"", m_sFolder, LockPath, SERVICE_FILE));
            oStartInfo.UseShellExecute = false;
            oStartInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process oHost = Process.Start(oStartInfo))
            {
                oHost.WaitForExit();
            }
        }

        /// <summary>
        /// SIGTERM makes mono-service run the service's OnStop.
        /// </summary>
        public void Stop()
        {
            int iPid = GetProcessId();

            if (iPid == 0)
                throw new InvalidOperationException(m_sServiceName + " is not running.");
            using (Process oKill = Process.Start("kill", "-TERM " + iPid))
            {
                oKill.WaitForExit();
            }
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime dtEnd = DateTime.Now + timeout;

            while (Status != desiredStatus)
            {
                if (DateTime.Now > dtEnd)
                    throw new TimeoutException(m_sServiceName + " did not reach " + desiredStatus + ".");
                Thread.Sleep(250);
            }
        }
    }
}
