/*
 * Restarts a named Windows service after deleting a RestartService file from the tool's folder.
 * The service is stopped and started only when it is already running; any other state leaves it
 * alone. Any exception, including a timeout, prints its message to standard error and sets exit
 * code 1.
 */
using System;
using System.ServiceProcess;
using System.IO;

namespace BaseCampServiceRestarter {
    internal class Program {
        private static void Main(string[] args) {
            try {
                string appFolder = typeof(Program).Assembly.Location;
                // Trims the file name from the assembly path, leaving the tool's folder;
                // LastIndexOf throws if the path holds no backslash, which the catch reports.
                appFolder = appFolder.Substring(0, appFolder.LastIndexOf(@"\"));

                // The file is deleted before the restart, so it is gone even if the restart later
                // fails.
                if (File.Exists(appFolder + @"\RestartService")) {
                    File.Delete(appFolder + @"\RestartService");
                }

                ServiceController winServiceController = new ServiceController("Northwind Base Camp");
                // Each wait allows 30 seconds; a stop that times out throws before Start runs.
                TimeSpan winDesiredTimeout = TimeSpan.FromMilliseconds(30000.0);
                if (winServiceController.Status == ServiceControllerStatus.Running) {
                    winServiceController.Stop();
                    winServiceController.WaitForStatus(ServiceControllerStatus.Stopped, winDesiredTimeout);
                    winServiceController.Start();
                    winServiceController.WaitForStatus(ServiceControllerStatus.Running, winDesiredTimeout);
                }
            }
            catch (Exception ex) {
                Console.Error.WriteLine(ex.Message);
                Environment.ExitCode = 1;
            }
        }
        
    }
}
