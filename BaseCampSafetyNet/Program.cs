using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BaseCampSafetyNet.WebServices;
using BaseCampCommon;

namespace BaseCampSafetyNet
{
    class Program
    {
        private const string BASECAMP_SPECIFIC_WEB_SERVICES_URL = "http://primary.example/BaseCampWebServices/BaseCampServices.asmx";

        static void Main(string[] args)
        {
            BaseCampFileList xBaseCampFileList = new BaseCampFileList();
            string xExePath = typeof(Program).Assembly.Location;
            xExePath = xExePath.Substring(0, xExePath.LastIndexOf(@"\"));

            //stop the base camp windows service and kill the process of the tray app
            //so we can overwrite existing files
            try
            {
                ServiceController xBaseCampService = new ServiceController("Northwind Base Camp");
                TimeSpan xTimeout = TimeSpan.FromMilliseconds(30000); //give this 30 seconds to stop

                if (xBaseCampService.Status == ServiceControllerStatus.Running)
                {
                    xBaseCampService.Stop();
                    xBaseCampService.WaitForStatus(ServiceControllerStatus.Stopped, xTimeout);
                }

                //load all the base camp files into our own list
                //so we can overwrite the previous files
                string xFileList;
                Service1 xWebService;

                foreach (Process xProc in SharedFunctions.GetProcessesByName("BaseCampTray"))
                {
                    xProc.Kill();
                }

                xFileList = string.Empty;

                xWebService = new BaseCampSafetyNet.WebServices.Service1();
                xWebService.Url = BASECAMP_SPECIFIC_WEB_SERVICES_URL;

                //fall back to the general server if the specific one does not answer
                try
                {
                    if (xWebService.IsAlive() != ReturnCodes.Success)
                    {
                        xWebService.Url = "http://fallback.example/BaseCampWebServices/BaseCampServices.asmx";
                    }
                }
                catch
                {
                    xWebService.Url = "http://fallback.example/BaseCampWebServices/BaseCampServices.asmx";
                }

                if (xWebService.LoadAllBaseCampFilesUncompressed(ref xFileList) == ReturnCodes.Success)
                {
                    xBaseCampFileList.LoadSerialization(xFileList);
                }

                Thread.Sleep(2000);

                //save our base camp files to our new path
                //skip the updater because it is running
                foreach (BaseCampFile xBaseCampFile in xBaseCampFileList)
                {
                    if (xBaseCampFile.FileName != @"\BaseCampSafetyNet.exe")
                    {
                        string xTargetPath = Path.GetFullPath(xExePath + xBaseCampFile.FileName);
                        if (!IsInsideFolder(xExePath, xTargetPath))
                        {
                            continue;
                        }

                        BinaryWriter xBinaryFileWriter = new BinaryWriter(File.Open(xTargetPath,
                            FileMode.Create));

                        xBinaryFileWriter.Write(xBaseCampFile.FileData);
                        xBinaryFileWriter.Close();
                    }
                }

                Thread.Sleep(2000);

                xBaseCampService.Start();
                xBaseCampService.WaitForStatus(ServiceControllerStatus.Running, xTimeout);

            }
            catch (Exception xException)
            {
                Console.Error.WriteLine(xException.Message);

                //start the service again, so a failed update does not leave it stopped
                try
                {
                    ServiceController xBaseCampService = new ServiceController("Northwind Base Camp");
                    if (xBaseCampService.Status != ServiceControllerStatus.Running)
                    {
                        xBaseCampService.Start();
                    }
                }
                catch
                {
                }
            }

        }

        private static bool IsInsideFolder(string aFolder, string aPath)
        {
            string xBase = Path.GetFullPath(aFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(aPath).StartsWith(xBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}
