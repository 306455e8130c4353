/*
 * Gathers per-user usage data files from each configured client's BaseCampFiles directory, adds an
 * inventory of the machine, uploads the bundle through DataAccess, and then deletes the files it
 * used. Run calls SendData, which walks every user subdirectory through ProcessDirectory.
 * ProcessDirectory fills a shared PerformanceDataList, a dictionary of consumed file paths and a
 * per-client error list. SendData then calls PopulateMachineInfo, which gathers hardware,
 * operating system, disk and runtime details through WMI and file lookups, and
 * UploadPerformanceData. The consumed paths are deleted only when nothing threw and the upload, if
 * one happened, returned Success, so failed runs leave their files for the next run. m_oBCInfo is
 * shared state: it is reloaded from BaseCampInfo.enc before its screen size is read and again
 * before the last-send time is written.
 */
using System;
using System.IO;
using System.Management;
using BaseCampCommon;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace BaseCampService
{
    public class clsPerformanceData
    {
        /// <summary>
        /// Shared settings object; its flags, its screen size and its last-send time all feed
        /// SendData's decisions and the uploaded record, so it must not be null when Run is called.
        /// </summary>
        BaseCampAppInfo m_oBCInfo = null;
        ClientConfigList m_oCCList = null;
        LogFile m_oDebugLog = null;
        LogFile m_oErrorLog = null;
        LogFile m_oPTSLog = null;
        /// <summary>
        /// Stamped on every existence check, error report and upload so the server can tie the data
        /// to this installation.
        /// </summary>
        Guid m_gInstallGuid = Guid.Empty;
        string m_sAppPath = string.Empty;
        /// <summary>
        /// Passed unchanged to each DataAccess call as the service endpoint setting.
        /// </summary>
        string m_sWebServices = string.Empty;

        /// <summary>
        /// Only stores references and validates nothing. m_oCCList is enumerated again on every
        /// run, so changes to that list are seen by the next run.
        /// </summary>
        public clsPerformanceData(LogFile ErrorLog, LogFile PTSLog, LogFile DebugLog, string AppPath, Guid InstallGuid, ClientConfigList CCList, string WebServices, BaseCampAppInfo BCInfo)
        {
            m_oErrorLog = ErrorLog;
            m_oPTSLog = PTSLog;
            m_oDebugLog = DebugLog;
            m_sAppPath = AppPath;
            m_gInstallGuid = InstallGuid;
            m_oCCList = CCList;
            m_sWebServices = WebServices;
            m_oBCInfo = BCInfo;
        }

        private bool DoesPerformanceDataExist(PerformanceDataCheck oDataCheck)
        {
            // Starts as false, so if the lookup fails, the data is loaded and sent again rather
            // than deleted unsent.
            bool blnReturn = false;


            try
            {
                // The answer comes back through the ref argument. If the call throws, the false
                // default stands.
                DataAccess.DoesPerformanceDataExist(oDataCheck, ref blnReturn, m_oErrorLog, m_sWebServices, this.m_gInstallGuid);
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex);
                MainService.WriteRemoteError(ex);
            }

            return blnReturn;
        }

        private string GetAdobeAirVersion()
        {
            string sReturn = string.Empty;


            try
            {
                // Returns the version of a fixed installer executable under Program Files. A
                // missing directory or file gives an empty string.
                sReturn = this.GetFileVersion(Environment.SpecialFolder.ProgramFiles, @"\Adobe\Flash Player\AddIns\airappinstaller", "airappinstaller.exe", false);
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex);
                MainService.WriteRemoteError(ex);
            }

            return sReturn;
        }

        private string GetAdobeFlashVersion()
        {
            string sReturn = string.Empty;


            try
            {
                // Uses wildcard mode, so the first .ocx returned from that subfolder of the system
                // directory supplies the version.
                sReturn = this.GetFileVersion(Environment.SpecialFolder.System, @"\Macromed\Flash", "*.ocx", true);
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex);
                MainService.WriteRemoteError(ex);
            }

            return sReturn;
        }

        private double GetDirectorySize(string RootPath)
        {
            double dReturn = 0;
            DirectoryInfo oDirectoryInfo;


            try
            {
                oDirectoryInfo = new DirectoryInfo(RootPath);

                foreach (FileInfo oFileInfo in oDirectoryInfo.GetFiles())
                {
                    dReturn += oFileInfo.Length;
                }

                foreach (DirectoryInfo oSubDirectory in oDirectoryInfo.GetDirectories())
                {
                    dReturn += this.GetSubDirectorySize(oSubDirectory);
                }

                if (dReturn > 0)
                {
                    dReturn = (dReturn / 1024) / 1024;
                }
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex);
                MainService.WriteRemoteError(ex);
            }

            return dReturn;
        }

        private string GetFileVersion(Environment.SpecialFolder folder, string pathToFile, string fileName, bool IsWildcardSearch)
        {
            string sReturn = string.Empty;
            // Builds the search path from the special folder plus the sub-path. The folder's
            // presence is checked before any file lookup, so a missing install yields an empty
            // string rather than an exception.
            string sAdobePath = Environment.GetFolderPath(folder) + @"\" + pathToFile;

            if (Directory.Exists(sAdobePath))
            {
                if (IsWildcardSearch)
                {
                    // GetFiles returns the matches in no guaranteed order, and only element 0 is
                    // used.
                    string[] sFiles = Directory.GetFiles(sAdobePath, fileName);

                    if (sFiles.Length > 0)
                    {
                        if (File.Exists(sFiles[0]))
                        {
                            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(sFiles[0]);
                            // FileVersion is null when the file carries no version resource, so
                            // the caller may get null rather than an empty string.
                            sReturn = versionInfo.FileVersion;
                        }
                    }
                }
                else
                {
                    if (File.Exists(sAdobePath + @"\" + fileName))
                    {
                        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(sAdobePath + @"\" + fileName);
                        sReturn = versionInfo.FileVersion;
                    }
                }
            }

            return sReturn;
        }

        private List<double> GetHardDriveSize()
        {
            List<double> dReturn = new List<double>();
            double dSize = 0;
            double dFreeSpace = 0;
            // The searcher's constructor only stores the query. The query runs when Get is called
            // inside the try, so WMI failures are caught there.
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("SELECT Size,FreeSpace FROM Win32_LogicalDisk");


            try
            {
                foreach (ManagementObject oManagementObject in oSearcher.Get())
                {
                    dSize += System.Convert.ToDouble(oManagementObject["Size"]);
                    dFreeSpace += System.Convert.ToDouble(oManagementObject["FreeSpace"]);
                }

                // Converts bytes to binary gigabytes: 500107862016 / 1024 / 1024 / 1024 ≈ 465.76.
                // Both values are added only after the loop completes, so an exception leaves the
                // list empty, and PopulateMachineInfo then leaves both disk fields unset.
                dReturn.Add(dSize / 1024 / 1024 / 1024);
                dReturn.Add(dFreeSpace / 1024 / 1024 / 1024);
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                MainService.WriteRemoteError(ex);
            }

            return dReturn;
        }

        /// <summary>
        /// Builds one entry per client config. The GUID and the UserInfo file are both read from
        /// the directory that contains the config's Location.
        /// </summary>
        private InstalledParadigmAppList GetInstalledPPApps()
        {
            InstalledParadigmAppList oReturn = new InstalledParadigmAppList();
            foreach (ClientConfig oConfig in m_oCCList)
            {
                Guid gPPGuid = Guid.Empty;
                // Location must contain a backslash. If it doesn't, LastIndexOf gives -1,
                // Substring throws outside any try, and the exception propagates to the caller.
                string sGuidFile = oConfig.Location.Substring(0, oConfig.Location.LastIndexOf(@"\")) + @"\ParadigmGuid";

                try
                {
                    if (File.Exists(sGuidFile))
                    {
                        // A GUID file that is unreadable or malformed is swallowed by the empty
                        // catch, and the app is reported with Guid.Empty.
                        gPPGuid = new Guid(File.ReadAllText(sGuidFile));
                    }
                }
                catch 
                {
                }

                InstalledParadigmApp oInstalledApp = new InstalledParadigmApp();
                oInstalledApp.AppName = oConfig.ClientName;
                oInstalledApp.UserName = oConfig.UserName;
                oInstalledApp.Version = oConfig.Version;
                oInstalledApp.ParadigmGuid = gPPGuid;
                oInstalledApp.UserInfoList = this.GetUserInfo(oConfig.Location.Substring(0, oConfig.Location.LastIndexOf(@"\")));
                oReturn.Add(oInstalledApp);
            }

            return oReturn;
        }

        private List<string> GetMachineNameTypeRam()
        {
            // Order is the contract with PopulateMachineInfo: index 0 is the name, 1 is
            // "manufacturer: model" and 2 is RAM in gigabytes as text.
            List<string> asReturn = new List<string>();
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("SELECT Name,Manufacturer,Model,TotalPhysicalMemory FROM Win32_ComputerSystem");


            try
            {
                foreach (ManagementObject oManagementObject in oSearcher.Get())
                {
                    // Unlike the next line, this has no null guard. A null Name throws, and the
                    // catch leaves the list empty.
                    asReturn.Add(oManagementObject["Name"].ToString());
                    asReturn.Add(oManagementObject["Manufacturer"]?.ToString() + ": " + oManagementObject["Model"]?.ToString());
                    double dRam = System.Convert.ToDouble(oManagementObject["TotalPhysicalMemory"]);
                    dRam = dRam / 1024 / 1024 / 1024;
                    // Formats the value with the current culture. PopulateMachineInfo parses it
                    // back with the same culture, so the round trip stays consistent.
                    asReturn.Add(dRam.ToString());
                }
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                MainService.WriteRemoteError(ex);
            }

            return asReturn;
        }

        private string GetOperatingSystem()
        {
            string sReturn = string.Empty;
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("SELECT Caption,Version FROM Win32_OperatingSystem");


            try
            {
                foreach (ManagementObject oManagementObject in oSearcher.Get())
                {
                    // Each returned object overwrites the previous one, so with several results
                    // the last one wins.
                    sReturn = oManagementObject["Caption"]?.ToString() + ": " + oManagementObject["Version"]?.ToString();
                }
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                MainService.WriteRemoteError(ex);
            }

            return sReturn;
        }

        private List<string> GetProcessorInfo()
        {
            List<string> asReturn = new List<string>();
            // Architecture is a numeric WMI code and is appended as a raw number.
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("SELECT Manufacturer,Name,Architecture,MaxClockSpeed FROM Win32_Processor");


            try
            {
                int iCount = 0;

                foreach (ManagementObject oManagementObject in oSearcher.Get())
                {
                    // Records at most two processors, two entries each, so indexes 0–1 describe
                    // the first and 2–3 the second. With one processor only two items exist, and
                    // the Processor2 fields are left unset.
                    if (iCount < 2)
                    {
                        asReturn.Add(oManagementObject["Manufacturer"]?.ToString() + " " + oManagementObject["Name"]?.ToString() + " " + oManagementObject["Architecture"]?.ToString());
                        asReturn.Add(oManagementObject["MaxClockSpeed"].ToString());
                    }

                    iCount++;
                }
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                MainService.WriteRemoteError(ex);
            }

            return asReturn;
        }

        private int GetRenderTier()
        {
            int iReturn = 0;

            // Find the first Paradigm application we can for its installation directory.
            // If we don't find any we will use zero for the render tier.
            foreach (ClientConfig oConfig in this.m_oCCList)
            {
                string sBaseCampFilesPath = oConfig.Location.Substring(0, oConfig.Location.LastIndexOf(@"\")) + @"\BaseCampFiles";

                if (Directory.Exists(sBaseCampFilesPath))
                {
                    if (File.Exists(sBaseCampFilesPath + @"\WPFRenderTier.txt"))
                    {
                        try
                        {
                            string sReadText = File.ReadAllText(sBaseCampFilesPath + @"\WPFRenderTier.txt");

                            // TryParse sets iReturn to 0 when it fails, so an unparseable file
                            // leaves zero and the loop moves on to the next client. Surrounding
                            // whitespace and a trailing newline still parse.
                            if (Int32.TryParse(sReadText, out iReturn))
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            m_oErrorLog.Write(ex);
                            MainService.WriteRemoteError(ex);
                        }
                    }
                }
            }

            return iReturn;
        }

        private string GetSilverLightVersion()
        {
            string sReturn = string.Empty;


            try
            {
                int iHighestVersion = 0;
                string sPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Microsoft Silverlight";

                if (Directory.Exists(sPath))
                {
                    string[] sDirs = Directory.GetDirectories(sPath);

                    foreach (string sDir in sDirs)
                    {
                        // The dot test runs on the full path, not just the folder name. Real
                        // filtering happens at the TryParse below.
                        if (sDir != null && sDir.Length > 0 && sDir.IndexOf(".") > 0)
                        {
                            string sVersionDir = sDir.Replace(sPath + @"\", "");
                            int iVersion = 0;
                            // Strips dots to compare versions as integers, so "5.1.50918.0"
                            // becomes 51509180. A name whose digits exceed the Int32 range fails
                            // TryParse and is skipped.
                            string sCurDir = sVersionDir.Replace(".", "");
                            if (Int32.TryParse(sCurDir, out iVersion))
                            {
                                if (iVersion > iHighestVersion)
                                {
                                    iHighestVersion = iVersion;
                                    // Keeps the original dotted folder name of the highest-scoring
                                    // directory. If none qualifies, the result stays empty.
                                    sReturn = sVersionDir;
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex);
                MainService.WriteRemoteError(ex);
            }

            return sReturn;
        }

        private double GetSubDirectorySize(DirectoryInfo di)
        {
            double dReturn = 0;

            foreach (FileInfo fi in di.GetFiles())
            {
                dReturn += fi.Length;
            }

            foreach (DirectoryInfo diSub in di.GetDirectories())
            {
                dReturn += this.GetSubDirectorySize(diSub);
            }

            return dReturn;
        }

        /// <summary>
        /// Returns an empty list when no UserInfo file exists, so callers always receive a non-null
        /// list.
        /// </summary>
        private UserInfoList GetUserInfo(string AppPath)
        {
            UserInfoList oReturn = new UserInfoList();

            if (File.Exists(AppPath + @"\UserInfo"))
            {
                oReturn.LoadFromFile(AppPath + @"\UserInfo");
            }

            return oReturn;
        }

        /// <summary>
        /// Fills the machine-wide fields of the list before upload. Each positional list is checked
        /// by count, so a failed WMI query leaves its fields at their defaults instead of throwing.
        /// </summary>
        private void PopulateMachineInfo(PerformanceDataList performanceData)
        {
            List<string> asMachineInfo = this.GetMachineNameTypeRam();
            List<double> dHardDriveSize = this.GetHardDriveSize();
            List<string> asProcessorInfo = this.GetProcessorInfo();

            performanceData.InstallGuid = this.m_gInstallGuid;

            // Item 0 = MachineName
            // Item 1 = MachineType
            // Item 2 = RamGB in gigabytes.
            if (asMachineInfo.Count > 0)
            {
                performanceData.MachineName = asMachineInfo[0].Trim();
            }

            if (asMachineInfo.Count > 1)
            {
                performanceData.MachineType = asMachineInfo[1].Trim();
            }

            if (asProcessorInfo.Count > 0)
            {
                performanceData.Processor1Type = asProcessorInfo[0].Trim();
            }
            if (asProcessorInfo.Count > 1)
            {
                // Converts the MHz value from its string form. A failure here is not caught in
                // this method and would end SendData's run before the upload.
                performanceData.Processor1SpeedMHz = System.Convert.ToDouble(asProcessorInfo[1].Trim());
            }
            if (asProcessorInfo.Count > 2)
            {
                performanceData.Processor2Type = asProcessorInfo[2].Trim();
            }
            if (asProcessorInfo.Count > 3)
            {
                performanceData.Processor2SpeedMHz = System.Convert.ToDouble(asProcessorInfo[3].Trim());
            }

            performanceData.OperatingSystem = this.GetOperatingSystem().Trim();

            if (asMachineInfo.Count > 2)
            {
                performanceData.RamGB = System.Convert.ToDouble(asMachineInfo[2]);
            }

            if (dHardDriveSize.Count > 0)
            {
                performanceData.HardDriveSizeGB = dHardDriveSize[0];
            }

            if (dHardDriveSize.Count > 1)
            {
                performanceData.HardDriveFreeGB = dHardDriveSize[1];
            }

            performanceData.InstalledPPApps = GetInstalledPPApps();
            performanceData.SilverLightVersion = this.GetSilverLightVersion();
            performanceData.AdobeAirVersion = this.GetAdobeAirVersion();
            performanceData.AdobeFlashVersion = this.GetAdobeFlashVersion();
            performanceData.RenderingTier = this.GetRenderTier();

            var installedApplications = InstalledApplications.None;
            // These flags are read from m_oBCInfo's in-memory state, before the reload below.
            if (m_oBCInfo.EdgenetExists)
                installedApplications |= InstalledApplications.Edgenet;
            if (m_oBCInfo.FenevisionExists)
                installedApplications |= InstalledApplications.Fenevision;

            // Stores the combined flags as a 64-bit integer, so Edgenet plus Fenevision is the
            // bitwise OR of both values.
            performanceData.InstalledApplications = Convert.ToInt64(installedApplications);

            // Reloads the settings file right before reading the screen size, so the uploaded
            // resolution is the one currently on disk.
            m_oBCInfo.LoadFromConfig(m_sAppPath + @"\BaseCampInfo.enc");
            performanceData.ScreenResWidth = m_oBCInfo.ScreenResWidth;
            performanceData.ScreenResHeight = m_oBCInfo.ScreenResHeight;
        }

        /// <summary>
        /// Handles one user directory, whose name must be a GUID. skipCheckForExistingData bypasses
        /// the server lookup and loads every matching file. SendData passes false.
        /// </summary>
        public void ProcessDirectory(PerformanceDataList performanceData, Dictionary<string, Object> filesProcessed, ClientConfig clientConfig, Guid paradigmGuid, List<ErrorInformation> errorList, 
            DirectoryInfo subDirectory, bool skipCheckForExistingData)
        {
            foreach (FileInfo oFileInfo in subDirectory.GetFiles())
            {
                try
                {
                    // The last eight characters of each file name must be a date in MMddyyyy
                    // format. A shorter name makes Substring throw, and a non-date makes
                    // ParseExact throw. Either way the file is logged and skipped.
                    String fileDateString = oFileInfo.Name.Substring(oFileInfo.Name.Length - 8, 8);
                    DateTime fileDate = DateTime.ParseExact(fileDateString, "MMddyyyy", CultureInfo.InvariantCulture);

                    // Any dated file triggers a check of all four data types for its date. After
                    // the first file of a date, every existing path for that date is in
                    // filesProcessed, so the date's other files are skipped here.
                    if (fileDate.Date == DateTime.Now.Date || filesProcessed.ContainsKey(oFileInfo.FullName)) // Do not process files from today since they could still be written to.
                        continue;

                    AutoloaderPerformanceData autoloaderPerformanceData = new AutoloaderPerformanceData();
                    ParadigmPerformanceData paradigmPerformanceData = new ParadigmPerformanceData();
                    ConfiguratorPerformanceData configuratorPerformanceData = new ConfiguratorPerformanceData();
                    IntegrationPerformanceData integrationPerformanceData = new IntegrationPerformanceData();

                    Boolean autoloaderFromFileIsValid = false;
                    Boolean paradigmFromFileIsValid = false;
                    Boolean configuratorFromFileIsValid = false;
                    Boolean integrationFromFileIsValid = false;

                    PerformanceDataCheck performanceDataCheck = new PerformanceDataCheck();
                    performanceDataCheck.InstallGuid = this.m_gInstallGuid;
                    performanceDataCheck.ParadigmGuid = paradigmGuid;
                    performanceDataCheck.ParadigmName = clientConfig.ClientName;
                    // A directory name that is not a GUID throws here for each file, so nothing
                    // from that directory is uploaded.
                    performanceDataCheck.UserID = new Guid(subDirectory.Name);
                    performanceDataCheck.FileDate = fileDate;

                    if (File.Exists(subDirectory.FullName + @"\AutoloaderPerformanceData_" + fileDateString))
                    {
                        performanceDataCheck.FileType = PerformanceDataFileType.Autoloader;
                        // Data the server already holds is not loaded. It is only recorded in
                        // filesProcessed so SendData deletes it.
                        if (skipCheckForExistingData || !this.DoesPerformanceDataExist(performanceDataCheck))
                        {
                            autoloaderPerformanceData.LoadFromFile(subDirectory.FullName + @"\AutoloaderPerformanceData_" + fileDateString);
                            autoloaderFromFileIsValid = true;
                        }
                        else
                        {
                            // Dictionary.Add throws on a key that is already present, so each path
                            // must reach filesProcessed only once per run.
                            filesProcessed.Add(subDirectory.FullName + @"\AutoloaderPerformanceData_" + fileDateString, null);
                        }
                    }

                    if (File.Exists(subDirectory.FullName + @"\ParadigmPlusPerformanceData_" + fileDateString))
                    {
                        performanceDataCheck.FileType = PerformanceDataFileType.ParadigmPlus;
                        if (skipCheckForExistingData || !this.DoesPerformanceDataExist(performanceDataCheck))
                        {
                            paradigmPerformanceData.LoadFromFile(subDirectory.FullName + @"\ParadigmPlusPerformanceData_" + fileDateString);
                            paradigmFromFileIsValid = true;
                        }
                        else
                        {
                            filesProcessed.Add(subDirectory.FullName + @"\ParadigmPlusPerformanceData_" + fileDateString, null);
                        }
                    }

                    if (File.Exists(subDirectory.FullName + @"\ConfiguratorPerformanceData_" + fileDateString))
                    {
                        performanceDataCheck.FileType = PerformanceDataFileType.Configurator;
                        if (skipCheckForExistingData || !this.DoesPerformanceDataExist(performanceDataCheck))
                        {
                            configuratorPerformanceData.LoadFromFile(subDirectory.FullName + @"\ConfiguratorPerformanceData_" + fileDateString);
                            configuratorFromFileIsValid = true;
                        }
                        else
                        {
                            filesProcessed.Add(subDirectory.FullName + @"\ConfiguratorPerformanceData_" + fileDateString, null);
                        }
                    }

                    // This type uses a different name prefix and is joined with Path.Combine, but
                    // it follows the same check, load and record steps as the three above.
                    string integrationMetricsFilePath = Path.Combine(subDirectory.FullName, "IntegrationMetrics_" + fileDateString);
                    if (File.Exists(integrationMetricsFilePath))
                    {
                        performanceDataCheck.FileType = PerformanceDataFileType.Integration;
                        if (skipCheckForExistingData || !this.DoesPerformanceDataExist(performanceDataCheck))
                        {
                            integrationPerformanceData.LoadFromFile(integrationMetricsFilePath);
                            integrationFromFileIsValid = true;
                        }
                        else
                        {
                            filesProcessed.Add(integrationMetricsFilePath, null);
                        }
                    }

                    // Add an entry to the list for the user directory that was read for performance data. 
                    if (autoloaderFromFileIsValid || paradigmFromFileIsValid || configuratorFromFileIsValid || integrationFromFileIsValid)
                    {
                        PerformanceData performanceDataInstance = new PerformanceData();
                        performanceDataInstance.ParadigmGuid = paradigmGuid;
                        performanceDataInstance.FileDate = fileDate;
                        performanceDataInstance.ParadigmName = clientConfig.ClientName;
                        performanceDataInstance.ParadigmVersion = clientConfig.Version;
                        performanceDataInstance.AutoloaderPerformanceData = autoloaderPerformanceData;
                        performanceDataInstance.ParadigmPerformanceData = paradigmPerformanceData;
                        performanceDataInstance.ConfiguratorPerformanceData = configuratorPerformanceData;
                        performanceDataInstance.IntegrationPerformanceData = integrationPerformanceData;
                        performanceDataInstance.UserID = new Guid(subDirectory.Name);

                        performanceData.Add(performanceDataInstance);

                        // Loaded files are marked for deletion only after their record is in the
                        // list, so they are removed only once their data has gone out in the
                        // upload.
                        if (autoloaderFromFileIsValid)
                        {
                            filesProcessed.Add(subDirectory.FullName + @"\AutoloaderPerformanceData_" + fileDateString, null);
                        }
                        if (paradigmFromFileIsValid)
                        {
                            filesProcessed.Add(subDirectory.FullName + @"\ParadigmPlusPerformanceData_" + fileDateString, null);
                        }
                        if (configuratorFromFileIsValid)
                        {
                            filesProcessed.Add(subDirectory.FullName + @"\ConfiguratorPerformanceData_" + fileDateString, null);
                        }
                        if (integrationFromFileIsValid)
                        {
                            filesProcessed.Add(integrationMetricsFilePath, null);
                        }
                    }

                }
                catch (Exception ex)
                {
                    m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                    MainService.WriteRemoteError(ex);
                }
            }

            // Like a data file, an error report that fails to load, or sits under a non-Guid
            // directory name, is logged and skipped.
            string errorsPath = Path.Combine(subDirectory.FullName, "Errors");
            if (Directory.Exists(errorsPath))
            {
                string[] filePaths = Directory.GetFiles(errorsPath);

                foreach (string filePath in filePaths)
                {
                    try
                    {
                        ErrorInformation errorInformation = new ErrorInformation();
                        errorInformation.LoadFromFile(filePath);
                        // The identifiers come from this run, not from the file, so they overwrite
                        // whatever LoadFromFile set.
                        errorInformation.InstallGuid = this.m_gInstallGuid;
                        errorInformation.ParadigmGuid = paradigmGuid;
                        errorInformation.UserID = new Guid(subDirectory.Name);
                        errorList.Add(errorInformation);
                        filesProcessed.Add(filePath, null);
                    }
                    catch (Exception ex)
                    {
                        m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                        MainService.WriteRemoteError(ex);
                    }
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// Entry point. SendData catches its own exceptions, so this outer catch sees only what
        /// escapes it.
        /// </summary>
        public void Run()
        {
            try
            {
                this.SendData();
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                MainService.WriteRemoteError(ex);
            }
        }

        /// <summary>
        /// Returns the DataAccess code unchanged. With updateLastPerformanceDataSend set, the
        /// last-send time is recorded only on Success.
        /// </summary>
        public ReturnCodes UploadPerformanceData(PerformanceDataList performanceData, bool updateLastPerformanceDataSend)
        {
            ReturnCodes oReturnCode = DataAccess.SendPerformanceData(performanceData, this.m_oErrorLog, this.m_sWebServices, this.m_gInstallGuid);

            if (updateLastPerformanceDataSend && oReturnCode == ReturnCodes.Success)
            {
                // Reloading first means the write carries the file's current values plus the new
                // time, not whatever this object held in memory.
                m_oBCInfo.LoadFromConfig(m_sAppPath + @"\BaseCampInfo.enc");
                m_oBCInfo.LastPerformanceDataSend = DateTime.Now;
                m_oBCInfo.WriteConfig(m_sAppPath + @"\BaseCampInfo.enc");
            }

            return oReturnCode;
        }
        
        private void SendData()
        {
            try
            {
                // Both collections span all clients in the run, so the upload is one combined list
                // and the delete loop covers every client's files.
                PerformanceDataList performanceData = new PerformanceDataList();
                Dictionary<string, Object> filesProcessed = new Dictionary<string, Object>();

                foreach (ClientConfig oConfig in m_oCCList)
                {
                    Guid paradigmGuid = Guid.Empty;
                    string sGuidFile = oConfig.Location.Substring(0, oConfig.Location.LastIndexOf(@"\")) + @"\ParadigmGuid";
                    List<ErrorInformation> errorList = new List<ErrorInformation>();
                    try
                    {
                        if (File.Exists(sGuidFile))
                        {
                            // A missing or malformed GUID file leaves Guid.Empty, and that value
                            // is then stamped on this client's records and errors.
                            paradigmGuid = new Guid(File.ReadAllText(sGuidFile));
                        }
                    }
                    catch
                    {
                    }
                    string directoryPath = oConfig.Location.Substring(0, oConfig.Location.LastIndexOf(@"\")) + @"\BaseCampFiles";
                    if (Directory.Exists(directoryPath))
                    {
                        // Each sub directory holds user information as well as performance data.

                        DirectoryInfo oDirectoryInfo = new DirectoryInfo(directoryPath);

                        foreach (DirectoryInfo subDirectory in oDirectoryInfo.GetDirectories())
                        {
                            this.ProcessDirectory(performanceData, filesProcessed, oConfig, paradigmGuid, errorList, subDirectory, false);
                        }

                    }
                    // Error reports are sent per client right after its directories are read,
                    // before and regardless of the data upload. Their files are still deleted only
                    // by the final loop.
                    if (errorList.Count > 0)
                    {
                        DataAccess.WriteApplicationErrorRemote(errorList, oConfig, this.m_oErrorLog, this.m_sWebServices);
                    }

                }

                // Uploads when there is data, or when the last send is over 24 hours old. For
                // example, an empty list with a last send 30 hours ago still uploads the machine
                // details alone.
                if (performanceData.Count > 0 || DateTime.Compare(this.m_oBCInfo.LastPerformanceDataSend, DateTime.Now.AddHours(-24)) < 0)
                {
                    this.PopulateMachineInfo(performanceData);
                    if (this.UploadPerformanceData(performanceData, true) != ReturnCodes.Success)
                    {
                        // Returns before the delete loop, so every collected file, error reports
                        // included, stays for the next run.
                        return;
                    }
                }

                // This runs only if nothing above threw and the upload, if any, succeeded.
                // Otherwise the files stay in place for the next run.
                foreach (string sFilePath in filesProcessed.Keys)
                {
                    // A file may already be gone, so existence is checked to keep Delete from
                    // working on a missing path.
                    if (File.Exists(sFilePath))
                    {
                        File.Delete(sFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                m_oErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
                MainService.WriteRemoteError(ex);
            }
        }
        
        #endregion
    }
}
