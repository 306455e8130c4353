/*
 * Installer hooks for the service. The designer part registers a LocalSystem, auto-start service
 * under the same name as MainService.SERVICE_NAME and wires Committed to
 * ProjectInstaller_Committed. After commit, that handler makes sure an encrypted InstallGUID file
 * exists, can write DevConfig.xml from a registry value, starts the service and the tray app, and
 * sets the service's recovery actions through Service Control Manager P/Invoke calls. Before
 * uninstall, the tray app is killed and the service stopped. After uninstall, the install markers,
 * data folders and files are removed. Every step catches its own exceptions, so none of them fails
 * the install or uninstall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using Microsoft.Win32;
using BaseCampCommon;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;



namespace BaseCampService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        /// <summary>
        /// The Win32 access rights of the same names, passed to OpenService and OpenSCManager.
        /// </summary>
        private const int SERVICE_ALL_ACCESS = 983551;
        private const int SC_MANAGER_ALL_ACCESS = 983103;
        /// <summary>
        /// Info levels for ChangeServiceConfig2; only the failure-actions level is used.
        /// </summary>
        private const int SERVICE_CONFIG_DESCRIPTION = 1;
        private const int SERVICE_CONFIG_FAILURE_ACTIONS = 2;
        private const int SERVICE_NO_CHANGE = -1;
        private const int ERROR_ACCESS_DENIED = 5;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManager")]
        public static extern IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, int dwDesiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "OpenService")]
        public static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, int dwDesiredAccess);

        /// <summary>
        /// Binds ChangeServiceConfig2 under a name fitted to the failure-actions call. SetLastError
        /// lets the caller read the error with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2", SetLastError = true)]
        public static extern bool
        ChangeServiceFailureActions(IntPtr hService, int dwInfoLevel,
                                    [MarshalAs(UnmanagedType.Struct)] ref SERVICE_FAILURE_ACTIONS lpInfo);

        [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig2W", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool QueryServiceConfig2(IntPtr hService, uint dwInfoLevel, IntPtr buffer, uint cbBufSize, out uint pcbBytesNeeded);

        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        public static extern int GetLastError();

        /// <summary>
        /// Laid out in the field order of the Win32 SERVICE_FAILURE_ACTIONS structure, so it can be
        /// passed by reference to ChangeServiceConfig2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SERVICE_FAILURE_ACTIONS
        {
            public Int32 dwResetPeriod;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpRebootMsg;

            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpCommand;

            public int cActions;
            /// <summary>
            /// Points to an unmanaged array of cActions entries. Each entry is one type and one
            /// delay as two 32-bit values, as built in ProjectInstaller_Committed.
            /// </summary>
            public IntPtr lpsaActions;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class SC_ACTION
        {
            public int type;
            public uint dwDelay;

            public SC_ACTION()
            {
            }
        }
        /// <summary>
        /// The key and IV used by the TripleDES decryptor in OnAfterUninstall.
        /// </summary>
        byte[] m_EncryptionKey = new byte[24] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
        byte[] m_EncryptionIV = new byte[24] { 0x21, 0x22, 0x23, 0x24, 0x25, 0x26, 0x27, 0x28, 0x29, 0x2A, 0x2B, 0x2C, 0x2D, 0x2E, 0x2F, 0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38 };

        /// <summary>
        /// Runs once the install is committed. If the registry key is missing or the stored value
        /// is not a valid GUID, the exception goes to the outer catch, and nothing later in this
        /// method runs: no DevConfig, no service start, no tray start and no recovery actions.
        /// </summary>
        private void ProjectInstaller_Committed(object sender, InstallEventArgs e)
        {
            try
            {
                // get the GUID for this installation, if it doesnt exist then this is a new installation so we create the file
                string strPath = typeof(Program).Assembly.Location;
                // Cuts the assembly file name off its path, leaving the install folder that holds
                // InstallGUID.
                strPath = strPath.Substring(0, strPath.LastIndexOf(@"\"));
                Guid guIDInstallGUID = Guid.Empty;

                // An existing InstallGUID file is kept and only read back, so a reinstall over the
                // same folder keeps its GUID.
                if (!System.IO.File.Exists(System.IO.Path.Combine(strPath, "InstallGUID")))
                {
                    RegistryKey basecampKey = BaseCampCommon.SharedFunctions.GetBaseCampRegistryKey(false);
                    if (basecampKey != null)
                    {
                        // Names are matched in lowercase, so a value stored with any
                        // capitalisation is found.
                        List<string> RegNames = new List<string>(basecampKey.GetValueNames());
                        foreach (string item in RegNames)
                        {
                            if (item.ToLower() == "installguid")
                            {
                                guIDInstallGUID = new Guid(basecampKey.GetValue("InstallGuid", Guid.Empty).ToString());
                                break;
                            }
                        }
                        basecampKey.Close();
                    }
                    else
                        throw new Exception("Error - registry key is null - unable to access base camp location registry entry");

                    // if no GUID set it as a new GUID
                    if (guIDInstallGUID == Guid.Empty)
                    {
                        // A new GUID is made only when the registry holds none, or holds the empty
                        // GUID.
                        guIDInstallGUID = Guid.NewGuid();
                    }

                    // Encrypt and store
                    // convert guid to string
                    string strTemp = guIDInstallGUID.ToString();

                    // Encrypt as SharedFunctions.ReadInstallGUID decrypts, with the product's Encryption
                    byte[] l_bytData = new Encryption().Encrypt(strTemp);

                    // Write byte array using filestream
                    BinaryWriter bwWriter = new BinaryWriter(File.Open(System.IO.Path.Combine(strPath, "InstallGUID"), FileMode.Create));
                    // FileMode.Create replaces any file of that name with the encrypted bytes.
                    bwWriter.Write(l_bytData);
                    bwWriter.Close();

                    // Set the security
                    // Add permissions for the default built in account for users
                    BaseCampCommon.SharedFunctions.SetFileSecurity(System.IO.Path.Combine(strPath, "InstallGUID"));
                }
                else
                {
                    // Decrypt the contents of the file
                    guIDInstallGUID = BaseCampCommon.SharedFunctions.ReadInstallGUID(System.IO.Path.Combine(strPath, "InstallGUID"));
                }

                // This block has its own catch, so a failure while writing DevConfig does not stop
                // the service start, tray start or recovery-action steps below.
                try
                {
                    RegistryKey basecampKey = BaseCampCommon.SharedFunctions.GetBaseCampRegistryKey(false);
                    if (basecampKey != null)
                    {
                        foreach (string item in basecampKey.GetValueNames())
                        {
                            if (item.ToLower() == "webservicesdevconfigafterinstall")
                            {
                                object regVal = basecampKey.GetValue(item);
                                if (regVal != null)
                                {
                                    string regValString = regVal.ToString();
                                    string basecampUrl = string.Empty;
                                    // "test" and "live", in any case, choose one of two fixed
                                    // web-service URLs; any other value is used as the URL itself.
                                    if (string.Equals(regValString, "test", StringComparison.OrdinalIgnoreCase))
                                    {
                                        basecampUrl = @"http://basecamp.example/BaseCampTestWebServices/BaseCampServices.asmx";
                                    }
                                    else if (string.Equals(regValString, "live", StringComparison.OrdinalIgnoreCase))
                                    {
                                        basecampUrl = @"http://basecamp.example/BaseCampWebServices/BaseCampServices.asmx";
                                    }
                                    else
                                    {
                                        basecampUrl = regValString;
                                    }
                                    // An empty registry value writes nothing.
                                    if (!string.IsNullOrEmpty(basecampUrl))
                                    {
                                        // write devConfig.xml
                                        string devConfigFileName = System.IO.Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName, "DevConfig.xml");
                                        string devConfigTxtFileName = System.IO.Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName, "DevConfig.txt");
                                        // An existing DevConfig.xml or DevConfig.txt is never
                                        // overwritten.
                                        if (!File.Exists(devConfigFileName) && !File.Exists(devConfigTxtFileName))
                                        {
                                            XmlWriterSettings xwsWriterSettings = new XmlWriterSettings();
                                            xwsWriterSettings.Indent = true;
                                            xwsWriterSettings.OmitXmlDeclaration = true;
                                            StringBuilder strXml = new StringBuilder();
                                            // Writes into the StringBuilder with no XML
                                            // declaration, giving a CONFIGURATION element holding
                                            // one WebServices element. This is the node
                                            // MainService.ReadWebServicesURL selects.
                                            XmlWriter xwDevConfig = XmlWriter.Create(strXml, xwsWriterSettings);
                                            xwDevConfig.WriteStartElement("CONFIGURATION");
                                            xwDevConfig.WriteStartElement("WebServices");
                                            xwDevConfig.WriteString(basecampUrl);
                                            xwDevConfig.WriteEndElement();
                                            xwDevConfig.WriteEndElement();
                                            xwDevConfig.Flush();
                                            xwDevConfig.Close();
                                            File.WriteAllText(devConfigFileName, strXml.ToString());
                                        }
                                    }
                                }
                            }
                        }
                        basecampKey.Close();
                    }
                }
                catch { }

                // try to start the service now
                try
                {
                    // we might be/get `started already if we ran basecamp setupr (8 I think) with an old install of basecamp present (but it shouldnt be)
                    ServiceController oService = new ServiceController(MainService.SERVICE_NAME);
                    // A service that is already running or starting is left alone. If it has not
                    // reached Running after 30 seconds, WaitForStatus throws, and the catch below
                    // swallows that.
                    if (oService.Status == ServiceControllerStatus.Stopped)
                    {
                        TimeSpan timeout = TimeSpan.FromMilliseconds(30000);
                        oService.Start();
                        oService.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    }
                }
                catch
                {
                    // do nothing - nothing we can do here
                }

                // try to start the tray app now
                try
                {
                    string strAppPath = typeof(Program).Assembly.Location;
                    strAppPath = strAppPath.Substring(0, strAppPath.LastIndexOf(@"\"));
                    // The tray app is started only if its executable is in the install folder.
                    if (System.IO.File.Exists(System.IO.Path.Combine(strAppPath, "BaseCampTray.exe")))
                    {
                        System.Diagnostics.Process.Start(System.IO.Path.Combine(strAppPath, "BaseCampTray.exe"));
                    }
                }
                catch
                {
                    // do nothing - nothing we can do here
                }

                IntPtr schSCManager = IntPtr.Zero;
                IntPtr schService = IntPtr.Zero;
                IntPtr actions;
                IntPtr preActions = IntPtr.Zero;
                bool bResult = false;


                // this section updates the recovery options to restart the service

                try
                {
                    // Null machine and database names open the Service Control Manager of the
                    // local machine.
                    schSCManager = OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);
                    if (schSCManager != IntPtr.Zero)
                    {
                        schService = OpenService(schSCManager, MainService.SERVICE_NAME, SERVICE_ALL_ACCESS);
                        if (schService != IntPtr.Zero)
                        {
                            // Set failure actions for the newly installed services
                            ArrayList faList = new ArrayList();
                            // The first and second failures each restart the service after 120000
                            // ms (2 minutes); the third action, None, applies to later failures.
                            faList.Add(new FailureAction(RecoverAction.Restart, (1000 * 60) * 2));
                            faList.Add(new FailureAction(RecoverAction.Restart, (1000 * 60) * 2));
                            faList.Add(new FailureAction(RecoverAction.None, 0));

                            int numActions = faList.Count;
                            // Flattens the actions into type and delay pairs; here that gives {1,
                            // 120000, 1, 120000, 0, 0}.
                            int[] intAction = new int[numActions * 2];

                            int i = 0;
                            foreach (FailureAction fa in faList)
                            {
                                intAction[i] = (int)fa.Type;
                                intAction[++i] = fa.Delay;
                                i++;
                            }

                            // Each action takes two 4-byte ints, so 3 actions need 24 bytes and 6
                            // ints are copied.
                            actions = Marshal.AllocHGlobal(numActions * 8);
                            Marshal.Copy(intAction, 0, actions, numActions * 2);

                            SERVICE_FAILURE_ACTIONS sfa = new SERVICE_FAILURE_ACTIONS();
                            sfa.cActions = numActions;
                            sfa.dwResetPeriod = 0;
                            sfa.lpCommand = null;
                            sfa.lpRebootMsg = null;
                            sfa.lpsaActions = actions;

                            bResult = ChangeServiceFailureActions(schService, SERVICE_CONFIG_FAILURE_ACTIONS, ref sfa);

                            // The buffer is freed right after the call, because it is only read
                            // during ChangeServiceConfig2.
                            Marshal.FreeHGlobal(actions);
                            actions = IntPtr.Zero;

                            if (bResult == false)
                            {
                                // This works only because the import sets SetLastError. Access
                                // denied throws into the catch below; any other error code is
                                // ignored.
                                int dwErrorCode = Marshal.GetLastWin32Error();
                                if (dwErrorCode == ERROR_ACCESS_DENIED)
                                {
                                    throw new Exception("Access Denied while setting Failure Actions");
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // do nothing - nothing we can do here - just in case it fails we dont want to break everything else we have done
                }
            }
            catch
            {
                // do nothing - we will just let the systems GUID be used for logfile names
            }
        }

        /// <summary>
        /// Kills the tray processes first, then stops the service and waits up to 30 seconds. An
        /// exception at any step, including a service that cannot be stopped, ends the rest of the
        /// block quietly.
        /// </summary>
        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            // stop the service
            // then stop the tray app
            // do both so we dont have/get a stray parasite

            try
            {
                Process[] trayProcesses = BaseCampCommon.SharedFunctions.GetProcessesByName("BaseCampTray");

                foreach (Process proc in trayProcesses)
                {
                    proc.Kill();
                }
                ServiceController oService = new ServiceController(MainService.SERVICE_NAME);   //create a new instance and pass the service name.
                TimeSpan timeout = TimeSpan.FromMilliseconds(30000);
                oService.Stop();   //stop the service
                oService.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch
            {
                // do nothing - nothing we can do here - just dont stop
            }
        }

        /// <summary>
        /// Runs after the files are uninstalled, in three independent blocks: registry markers,
        /// InstallGUID decryption and data removal. A failure in one block does not skip the
        /// others.
        /// </summary>
        protected override void OnAfterUninstall(IDictionary savedState)
        {
            // destroy the registry entries so we dont get a phantom install in the system
            try
            {
                RegistryKey basecampKey = BaseCampCommon.SharedFunctions.GetBaseCampRegistryKey(true);
                if (basecampKey != null)
                {
                    // 2 variants to check so merge what we are checking
                    string[] valueNames = basecampKey.GetValueNames();
                    // Matching names are collected first and deleted in a second loop.
                    List<string> ValuesToDelete = new List<string>();
                    if (valueNames != null)
                    {
                        foreach (string KeyName in valueNames)
                        {
                            string keyNameLower = KeyName.ToLower();
                            // Both marker names are compared in lowercase, so any capitalisation
                            // is removed.
                            if (keyNameLower == "isinstalled" || keyNameLower == "isinstalled2")
                            {
                                ValuesToDelete.Add(KeyName);
                            }
                        }
                    }

                    foreach (string KeyName in ValuesToDelete)
                    {
                        // Each delete has its own catch, so failing to remove one marker does not
                        // keep the other.
                        try
                        {
                            basecampKey.DeleteValue(KeyName);
                        }
                        catch
                        {
                        }
                    }

                    basecampKey.Close();
                }
            }
            catch
            {
                // do nothing - not critical
            }

            // decrypt the guid
            try
            {
                string strPath = typeof(Program).Assembly.Location;
                strPath = strPath.Substring(0, strPath.LastIndexOf(@"\"));
                if (System.IO.File.Exists(strPath + @"\InstallGUID"))
                {
                    // Decrypt the contents of the file
                    BinaryReader brReader = new BinaryReader(File.Open(strPath + @"\InstallGUID", FileMode.Open));
                    byte[] fileContent = brReader.ReadBytes((int)brReader.BaseStream.Length);
                    brReader.Close();

                    // Decrypt the bytes using TripleDES
                    // Create instance of symetric algorithm
                    TripleDESCryptoServiceProvider l_TripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();

                    MemoryStream l_Memory = new MemoryStream();
                    CryptoStream l_Decryptor = new CryptoStream(l_Memory, l_TripleDESCryptoServiceProvider.CreateDecryptor(m_EncryptionKey, m_EncryptionIV), CryptoStreamMode.Write);
                    for (int index = 0; index < fileContent.Length; index++)
                    {
                        l_Decryptor.WriteByte(fileContent[index]);
                    }
                    l_Decryptor.FlushFinalBlock();
                    byte[] l_bytData = l_Memory.ToArray();
                    l_Memory.Flush();
                    l_Decryptor.Close();

                    Guid guIDInstallGUID = new Guid(Encoding.UTF8.GetString(l_bytData));
                }
            }
            catch
            {
                // do nothing - not critical
            }

            // now destroy the data folders for this install
            try
            {
                string strPath = typeof(Program).Assembly.Location;
                strPath = strPath.Substring(0, strPath.LastIndexOf(@"\"));
                // Removes the log, temp and integration folders with everything inside them.
                if (System.IO.Directory.Exists(strPath + @"\ServiceLogs"))
                {
                    System.IO.Directory.Delete((strPath + @"\ServiceLogs"), true);
                }
                if (System.IO.Directory.Exists(strPath + @"\ServiceTemp"))
                {
                    System.IO.Directory.Delete((strPath + @"\ServiceTemp"), true);
                }
                if (System.IO.Directory.Exists(strPath + @"\TrayLogs"))
                {
                    System.IO.Directory.Delete((strPath + @"\TrayLogs"), true);
                }
                if (System.IO.Directory.Exists(strPath + @"\Integration"))
                {
                    System.IO.Directory.Delete((strPath + @"\Integration"), true);
                }

                // and kill off a few files so that the symstem isnt cluttered if something goes wrong (like the parallel folder not being deleted by the setup program)
                System.IO.File.Delete(System.IO.Path.Combine(strPath, "CachedAutoloaderFileList.xml"));
                // File.Delete does not throw for a missing file. A locked file does throw, though,
                // and that skips the remaining deletes and the folder check.
                System.IO.File.Delete(System.IO.Path.Combine(strPath, ClientConfigList.CONFIG_FILE));
                System.IO.File.Delete(System.IO.Path.Combine(strPath, "Service.ver"));
                System.IO.File.Delete(System.IO.Path.Combine(strPath, "Tray.ver"));
                System.IO.File.Delete(System.IO.Path.Combine(strPath, "InstallGUID"));
                System.IO.File.Delete(System.IO.Path.Combine(strPath, "BaseCampInfo.enc"));

                // if the folder is now empty then delete
                if (System.IO.Directory.GetDirectories(strPath).Length == 0 && System.IO.Directory.GetFiles(strPath).Length == 0)
                {
                    // The install folder is removed only when it holds no files or subfolders
                    // after the deletes above.
                    System.IO.Directory.Delete(strPath, true);
                }

            }
            catch
            {
                // do nothing - not critical
            }
        }
    }

    /// <summary>
    /// Recovery action of the service's failure actions; the values are the Win32 SC_ACTION_TYPE ones.
    /// </summary>
    public enum RecoverAction
    {
        None = 0,
        Restart = 1
    }

    /// <summary>
    /// Pairs a RecoverAction with a delay in milliseconds. ProjectInstaller_Committed flattens a
    /// list of these into the SC_ACTION array it passes to ChangeServiceConfig2.
    /// </summary>
    public class FailureAction
    {
        RecoverAction type = RecoverAction.None;
        int delay = 0;

        public FailureAction()
        {
        }

        public FailureAction(RecoverAction actionType, int actionDelay)
        {
            type = actionType;
            delay = actionDelay;
        }

        public RecoverAction Type
        {
            get { return type; }
            set { type = value; }
        }

        public int Delay
        {
            get { return delay; }
            set { delay = value; }
        }
    }

}
