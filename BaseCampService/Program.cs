/*
 * Starts the Windows service by finding the executable's folder, relaxing access rights on that
 * folder and on the service executable, building an error log, and then handing a MainService to
 * the service control manager. The log is built before the service starts, so start-up failures
 * can be written to it. If an advanced options XML file sits beside the executable, the log also
 * gets email addresses from it. The log is given AddEmailMessageToQueue as a callback, which
 * queues email data under the same folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ServiceProcess;
using BaseCampCommon;

namespace BaseCampService
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        static void Main()
        {

            string strPath = typeof(Program).Assembly.Location;
            // Keeps only the text before the last backslash, so C:\Apps\BaseCampService.exe
            // becomes C:\Apps.
            strPath = strPath.Substring(0, strPath.LastIndexOf(@"\"));

            try
            {
                BaseCampCommon.SharedFunctions.LowerDirSecurity(strPath);
                //Lower file security
                BaseCampCommon.SharedFunctions.LowerFileSecurity(System.IO.Path.Combine(strPath, "BaseCampService.exe"));
            }
            catch (Exception ex)
            {
                // This rethrow ends Main before the log exists, so a security failure is never
                // written to the error log.
                throw new Exception("Failed to set directory security for Base Camp.", ex);
            }

            LogFile log = SetupErrorLogFile(strPath);

            string strAdvancedOptionsFile = System.IO.Path.Combine(strPath, "BaseCampAdvancedOptions.xml");
            if (System.IO.File.Exists(strAdvancedOptionsFile))
            {
                log.EmailAddresses = BaseCampCommon.BaseCampAdvancedOptions.GetEmailAddressesToSendError(strAdvancedOptionsFile, log);
            }

            //Run service
            try
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] 
		        { 
			        new MainService(log, strPath) 
		        };
                // Run blocks until the service stops.
                ServiceBase.Run(ServicesToRun);
            }
            catch (Exception ex)
            {
                log.Write(ex.Message, ex.Source, ex.StackTrace);
                throw new Exception("The Base Camp service failed to start.", ex);
            }
        }

        static LogFile SetupErrorLogFile(string AppPath)
        {
            string strLogDirectory = AppPath + @"\ServiceLogs";
            if (!Directory.Exists(strLogDirectory))
            {
                Directory.CreateDirectory(strLogDirectory);
                // Access rights are set only when the folder is newly created; an existing folder
                // keeps its rights.
                BaseCampCommon.SharedFunctions.SetDirSecurity(strLogDirectory);
            }

            LogFile log;
            // Without an InstallGUID file, the log is tagged with Guid.Empty.
            if (File.Exists(System.IO.Path.Combine(AppPath, "InstallGUID")))
                log = new LogFile((strLogDirectory + @"\error.log"), BaseCampCommon.SharedFunctions.ReadInstallGUID(System.IO.Path.Combine(AppPath, "InstallGUID")), AddEmailMessageToQueue);
            else
                log = new LogFile((strLogDirectory + @"\error.log"), Guid.Empty, AddEmailMessageToQueue);

            return log;
        }

        private static void AddEmailMessageToQueue(EmailData data)
        {
            // This static callback cannot see Main's local path, so it works out the folder again.
            string strPath = typeof(Program).Assembly.Location;
            strPath = strPath.Substring(0, strPath.LastIndexOf(@"\"));
            EmailQueue.AddMessageToQueue(strPath, data);
        }
    }
}
