/*
 * Launches one of a fixed set of executables from a given folder, blocks until it exits, and hands
 * it user credentials, either as plain arguments or through a one-shot named pipe. Launch resolves
 * the EXE path, CheckIPC compares the file's major version with a minimum, and BuildLaunchParams
 * builds the arguments. When IPC is supported, RunWithIPCServer starts a
 * NamedPipesCredentialsExchangeServer under a fresh pipe name before starting the process, and
 * passes that name after the "--oa:" prefix. The child reads the pipe with
 * NamedPipesCredentialsExchangeClient and gets back an IPCUserInfo parsed from XML. The server's
 * IsRunning flag is shared between the pipe callback thread and the polling loop, and a PM_Lock
 * timestamp file is rewritten every minute while the child runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Pipes;  
using System.Security.Principal;
using System.Security.AccessControl ;
using System.Threading;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Diagnostics;

namespace BaseCampCommon
{
    #region StartupIPC code
    /// <summary>
    /// Result of the launching of a process
    /// </summary>
    public class FENMEROLaunchProcessResult
    {
        /// <summary>
        /// Success means an executable was found, started and has exited. FileNotFound means
        /// neither the target executable nor the secondary executable exists.
        /// </summary>
        public enum FENMEROLaunchProcessResults
        {
            Success,
            FileNotFound
        }

        /// <summary>
        /// On the FileNotFound path, process is null and exitCode is -1. On success, process is
        /// null unless IncludeProcessInResults was set.
        /// </summary>
        public FENMEROLaunchProcessResult(FENMEROLaunchProcessResults result, System.Diagnostics.Process process, int exitCode)
        {
            Result = result;
            Process = process;
            ExitCode = exitCode;
        }

        /// <summary>
        /// The process object, only populated if the caller set IncludeProcessInResults in the FENMEROLaunchProcessParams
        /// </summary>
        public System.Diagnostics.Process Process { get; private set; }

        /// <summary>
        /// The result
        /// </summary>
        public FENMEROLaunchProcessResults Result { get; set; }

        /// <summary>
        /// The exitCode reported by the process.
        /// </summary>
        public int ExitCode { get; set; }
    }

    /// <summary>
    /// Options for the application to launch, this can optionally specify a parameter list
    /// </summary>
    public class FENMEROLaunchProcessParams
    {
        /// <summary>
        /// The list starts out empty, so BuildLaunchParams can iterate it without a null check.
        /// Assigning null to it afterwards would make that loop throw.
        /// </summary>
        public FENMEROLaunchProcessParams()
        {
            this.AdditionalParameters = new List<string>();
        }

        /// <summary>
        /// User name to pass to the launched application
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password to pass to the launched application
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// pathanme to Exe
        /// </summary>
        public string LocationOfExecutable { get; set; }

        /// <summary>
        /// pathname to working directory of app
        /// </summary>
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// Additional parameters eg Cemterpoint.exe /b-config
        /// </summary>
        public List<string> AdditionalParameters { get; set; }

        /// <summary>
        /// Identifies the application running
        /// </summary>
        public FENMEROProcess.Application TargetApp {get;set;}

        /// <summary>
        /// This fallback is tried only when the target executable's file is missing. Launch resets
        /// it to NotSet before retrying, so at most one fallback happens per call.
        /// </summary>
        public FENMEROProcess.Application SecondaryApp
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true to get the running process object back from Launch()
        /// </summary>
        public bool IncludeProcessInResults
        {
            // When this is false, Launch disposes the process and returns a null Process, leaving
            // only the exit code.
            get;
            set;

        }
    }

    /// <summary>
    /// Assists in launching programs. Handles IPC Credentials transferring
    /// </summary>
    public static class FENMEROProcess
    {
        /// <summary>
        /// Minimum version that PKUtils assemblies must be at to support IPC
        /// </summary>
        private const int MinimumIPCVersion = 3033;

        /// <summary>
        /// Minimum version that PK Tools must be at to support IPC
        /// </summary>
        private const int MinimumIPCVersionPKTools = 3042;

        /// <summary>
        /// Different applications that can be launched
        /// </summary>
        public enum Application
        {
            NotSet, 
            AutoloaderUpdater,
            Autoloader,
            Centerpoint,
            MasterPoint,
            PKEditor,
            BomGenerator,
            PKTestHarness,
            CreateLocalDatabase
        }

        /// <summary>
        /// Launches an application. It will handle IPC, creating the correct command line for the program to launch.
        /// </summary>
        /// <param name="param">A paramerter object describing the properties of the process</param>
        /// <returns></returns>
        public static FENMEROLaunchProcessResult Launch(FENMEROLaunchProcessParams param)
        {
            // Get the file path for the executable and check that the expected EXE exists
            string file = FENMEROProcess.GetFileToLaunch(param.LocationOfExecutable, param.TargetApp);

            // The value -1 survives only on the FileNotFound path. Every launched process
            // overwrites it with its real exit code.
            int exitCode = -1;
            if (System.IO.File.Exists(file))
            {

                // Determine if IPC is supported in the app to be launched
                IPCStatus ipcSupport = CheckIPC(file, param.TargetApp);

                // Build a list of parameters to pass to the app
                string commandLine = BuildLaunchParams(param, ipcSupport);

                // Setup process params
                Process p = null;
                // Only FileName and Arguments are set here, so the other start settings keep their
                // ProcessStartInfo defaults.
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = file;
                psi.Arguments = commandLine;

                // An empty or null value keeps the ProcessStartInfo default working directory.
                if (!string.IsNullOrEmpty(param.WorkingDirectory))
                {
                    psi.WorkingDirectory = param.WorkingDirectory;
                }

                // If the app supports IPC, set up an IPC channel to pass the credentials
                if (ipcSupport == IPCStatus.True)
                {
                    // Create a new server ID for the named pipes credentials
                    string newServerID = NamedPipesCredentialsExchangeServer.GetNewServerID();

                    // Update parameters for PKI apps to include IPC key
                    psi.Arguments = psi.Arguments + " " + NamedPipesCredentialsExchangeServer.CommandLineParamName + newServerID;

                    // Run process with the credentials exchange server
                    p = RunWithIPCServer(psi, param, newServerID);
                }
                else
                {
                    // Old school, plain old launch a program

                    // Start program
                    p = System.Diagnostics.Process.Start(psi);
                }

                // The lock file goes in LocationOfExecutable, not WorkingDirectory.
                // FileMode.Create truncates the file each time, so it only ever holds the latest
                // invariant-culture timestamp.
                using (TextWriter pmLockWriter = new StreamWriter(File.Open(param.LocationOfExecutable + "\\PM_Lock", FileMode.Create)))
                {
                    pmLockWriter.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                };

                // We don't want to slow things down for the user, but we don't want this program to
                // recycle too often either, so set the priority to below normal
                if (!p.HasExited)
                {
                    // Setting PriorityClass on a process that has already exited throws
                    // InvalidOperationException, so the priority is changed only while the process
                    // is still running.
                    p.PriorityClass = ProcessPriorityClass.BelowNormal;
                }

                // WaitForExit returns false after 60 seconds without exit, and the loop then
                // refreshes PM_Lock and waits again. There is no upper bound, so Launch holds the
                // calling thread for the child's whole run. For example, a 150-second run writes
                // the file at start, at about 60 s and at about 120 s.
                while (!p.WaitForExit(60000))
                {
                    using (TextWriter pmLockWriter = new StreamWriter(File.Open(param.LocationOfExecutable + "\\PM_Lock", FileMode.Create)))
                    {
                        pmLockWriter.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));
                    };
                }

                exitCode = p.ExitCode;

                // Ownership of the Process object passes to the caller only when they asked for
                // it; otherwise it is disposed here.
                if (!param.IncludeProcessInResults && p != null)
                {
                    p.Dispose();
                    p = null;
                }

                return new FENMEROLaunchProcessResult(FENMEROLaunchProcessResult.FENMEROLaunchProcessResults.Success, p, exitCode);
            }
            else if (param.SecondaryApp != FENMEROProcess.Application.NotSet)
            {
                // The secondary target becomes the primary one and is then cleared, so the
                // recursive call has no further fallback and the recursion stops at depth two.
                param.TargetApp = param.SecondaryApp;
                param.SecondaryApp = FENMEROProcess.Application.NotSet;
                return Launch(param);
            }
            else
            {
                // The exitCode here is still the initial -1.
                return new FENMEROLaunchProcessResult(FENMEROLaunchProcessResult.FENMEROLaunchProcessResults.FileNotFound, null, exitCode);
            }
        }

        /// <summary>
        /// Builds the command line for the launched process
        /// </summary>
        /// <param name="param">Launch parameters</param>
        /// <param name="ipcStatus">Specifies whether the launched process supports IPC</param>
        /// <returns></returns>
        private static string BuildLaunchParams(FENMEROLaunchProcessParams param, IPCStatus ipcStatus)
        {
            StringBuilder commandLine = new StringBuilder();

            // Every named application gets credential arguments first. NotSet never reaches this
            // point, because GetApplicationExeName already threw for it in Launch.
            switch (param.TargetApp)
            {
                case FENMEROProcess.Application.AutoloaderUpdater:
                case FENMEROProcess.Application.Autoloader:
                case FENMEROProcess.Application.Centerpoint:
                case FENMEROProcess.Application.MasterPoint:
                case FENMEROProcess.Application.PKEditor:
                case FENMEROProcess.Application.BomGenerator:
                case FENMEROProcess.Application.PKTestHarness:
                case FENMEROProcess.Application.CreateLocalDatabase:
                    switch (ipcStatus)
                    {
                        case IPCStatus.True:
                            // Launching an IPC capable app via this WinSrvrTray, so we don't need to pass
                            // the credentials on the command line. We can set a key for IPC credentials exchange.

                            // NOTE: Arguments with no value will cause Centerpoint, Autoloader, and PKEditor to 
                            // crash, so provide NA, which they recognize and means "Does not apply"

                            commandLine.Append("NA NA "); 
                            break;

                        // The credentials are written as two space-separated words. For example,
                        // user U and password P produce "U P " before any additional parameters. A
                        // value that contains a space therefore splits into extra arguments.
                        case IPCStatus.False:
                        case IPCStatus.Error:
                            // Need old school plain text username, password for applications that do not support IPC
                            commandLine.Append(param.UserName);
                            commandLine.Append(" ");
                            commandLine.Append(param.Password);
                            commandLine.Append(" ");
                            break;

                        default:
                            // Skip security parameters
                            break;
                    }
                    break;

                default:
                    // Skip security parameters
                    break;
            }


            // Each parameter is appended unquoted and followed by a space. When IPC is used,
            // Launch then adds a space and the "--oa:" key, so the key always comes last.
            foreach (string additionalParam in param.AdditionalParameters)
            {
                commandLine.Append(additionalParam);
                commandLine.Append(" ");
            }

            return commandLine.ToString();
        }

        /// <summary>
        /// Gets a string of the application EXE name to lauch for each Application type
        /// </summary>
        /// <param name="app">Application enumeration</param>
        /// <returns>Applications EXE file name string.</returns>
        public static string GetApplicationExeName(FENMEROProcess.Application app)
        {
            string applicationName;

            // This mapping is the only place an Application value becomes a file name. Adding an
            // Application member without a case here makes Launch throw.
            switch (app)
            {
                case FENMEROProcess.Application.AutoloaderUpdater:
                    applicationName = "AutoloaderUpdater.exe";
                    break;
                case FENMEROProcess.Application.Centerpoint:
                    applicationName = "ParadigmPlus.exe";
                    break;
                case FENMEROProcess.Application.MasterPoint:
                    applicationName = "Masterpoint.exe";
                    break;
                case FENMEROProcess.Application.PKEditor:
                    applicationName = "ParadigmPlusEditor.exe";
                    break;
                case FENMEROProcess.Application.Autoloader:
                    applicationName = "Autoloader.exe";
                    break;
                case FENMEROProcess.Application.BomGenerator:
                    applicationName = "BOM Generator.exe";
                    break;
                case FENMEROProcess.Application.PKTestHarness:
                    applicationName = "PKTestHarness.exe";
                    break;
                case FENMEROProcess.Application.CreateLocalDatabase:
                    applicationName = "CreateLocalDatabase.exe";
                    break;
                default:
                    // NotSet and any unmapped value land here, so Launch throws rather than
                    // returning FileNotFound.
                    throw new Exception("Unhandled application " + app.ToString());
            }

            return applicationName;
        }

        #region IPC Functions

        /// <summary>
        /// Checks to see if an IPC values can be gotten from a checked app, specified by it's filepath and a enument
        /// </summary>
        /// <param name="file">Path to the app</param>
        /// <param name="app">Application enumeration</param>
        /// <returns>Enumeration of support true, false, error</returns>
        private static IPCStatus CheckIPC(string file, FENMEROProcess.Application app)
        {
            IPCStatus ipc;
            try
            {
                // The PK tool executables use the higher threshold. For example, a file with major
                // version 3035 counts as IPC-capable for Autoloader but not for PKTestHarness,
                // whose threshold is 3042.
                if (app == FENMEROProcess.Application.CreateLocalDatabase || app == FENMEROProcess.Application.PKTestHarness)
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(file);
                    ipc = (fvi.FileMajorPart >= MinimumIPCVersionPKTools ? IPCStatus.True : IPCStatus.False);
                }
                else
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(file);
                    ipc = (fvi.FileMajorPart >= MinimumIPCVersion ? IPCStatus.True : IPCStatus.False);
                }
            }
            catch
            {
                // Any failure while reading the version, such as an unreadable file, yields Error,
                // which the launch path handles the same way as False.
                ipc = IPCStatus.Error;
            }
            return ipc;
        }

        /// <summary>
        /// Runs a program with IPC turned on by launching an IPCServer thread to handshake with the program
        /// </summary>
        /// <param name="psi">ProcessStartInfo params for program to launch</param>
        /// <param name="param">parameter with username, password, and other params</param>
        /// <param name="serverID">Guid of server thread and shake with</param>
        /// <returns>Process object</returns>
        private static Process RunWithIPCServer(ProcessStartInfo psi, FENMEROLaunchProcessParams param, string serverID)
        {
            // So the application can store user name and password in RAM instead of in EXE command line,
            // use a named pipe to communicate between processes
            // Instanties an object that will manage writing credentials
            NamedPipesCredentialsExchangeServer ipc = new NamedPipesCredentialsExchangeServer();
            // The server is started before the process so that the pipe already exists when the
            // child tries to connect with the ID it receives.
            ipc.StartServer(new UserInfoServer(param.UserName, param.Password, serverID));

            // Start process to collect credentials
            Process p = Process.Start(psi);

            // Wait for credential exchange to finish before proceeding. If it takes 30 seconds, abort it
            int waitComplete=0;
            // The loop polls every 100 ms and stops once the callback clears IsRunning. After
            // 30000 ms, which is 300 polls, it aborts the server instead. The process is returned
            // either way, whether or not the credentials were delivered.
            while (ipc.IsRunning)
            {
                if(waitComplete >= 30000)
                {
                    try
                    {
                        // Exceptions from Abort are swallowed so that a failing abort cannot stop
                        // the already-started process from being returned and waited on.
                        ipc.Abort();
                    }
                    catch
                    {
                    }
                    break;
                }
                Thread.Sleep(100);
                waitComplete+=100;
            }

            return p;
        }

        /// <summary>
        /// Gets the name of the EXE to launch, given the path-directory of the app and an 
        /// application enumeration
        /// </summary>
        /// <param name="filePath">App Path</param>
        /// <param name="app">Application enumeration</param>
        /// <returns>Full string of path to EXE with its file name of the application</returns>
        private static string GetFileToLaunch(string filePath, FENMEROProcess.Application app)
        {
            // Path.Combine inserts a separator between the folder and the EXE name when one is
            // needed.
            return System.IO.Path.Combine(filePath, GetApplicationExeName(app));
        }
        #endregion

    }

    /// <summary>
    /// A custom attribute applied to classes that add registry entries to support the storage of credentials in memory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SupportIPCCredentialsAttribute : System.Attribute
    {
        /// <summary>
        /// A marker attribute with no members. Only its presence on a class carries meaning.
        /// </summary>
        public SupportIPCCredentialsAttribute()
        {
        }

    }

    /// <summary>
    /// A named pipe IPC server that can be used to exchange credentials for an
    /// application to communicate back to its launching process. It stores the credentials in RAM instead of
    /// requiring the credentials be stored on the command line.
    /// </summary>
    public class NamedPipesCredentialsExchangeServer
    {
        /// <summary>
        /// This is set by StartServer, used and closed by the callback, and set to null by Abort.
        /// The same object is also passed as the async state.
        /// </summary>
        NamedPipeServerStream m_PipeServer;
        /// <summary>
        /// These are the credentials and pipe name captured at StartServer and written to the
        /// client by the callback.
        /// </summary>
        UserInfoServer m_ServerInfo;

        /// <summary>
        /// Creates a named pipe whose ID matches the server ID of the info param. This is then used by the application
        /// that was launched (with the ID as a command line parameter) to check the pipe and get the username and password.
        /// </summary>
        /// <param name="info">The credentials and the ID of the pipe to create</param>
        public void StartServer(UserInfoServer info)
        {
            // IsRunning becomes true before the pipe is created, so the poller in RunWithIPCServer
            // waits even if the client has not connected yet.
            IsRunning = true;
            m_ServerInfo = info;
            // Set up the user as able to access the pipe, where the platform has Windows ACLs
            PipeSecurity pipeSecurity = null;
            // When SharedFunctions.HasAccessControl is false, pipeSecurity stays null and the pipe
            // is created with default security.
            if (SharedFunctions.HasAccessControl)
            {
                pipeSecurity = new PipeSecurity();
                // Only the identity running this process is granted access, with full control of
                // the pipe.
                pipeSecurity.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().Name, PipeAccessRights.FullControl, AccessControlType.Allow));
            }

            // Create pipe with proper name for the caller
            // WARNING: Size of buffer is critical. Larger than 1024 makes it hang because it tries to get
            // more data than that on the writeable read buffer
            m_PipeServer = new NamedPipeServerStream(info.ServerID.ToString(), PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 1024, 1024, pipeSecurity);

            // Wait for a client to connect
            m_PipeServer.BeginWaitForConnection(new AsyncCallback(WaitForConnectionCallBack), m_PipeServer);
        }

        /// <summary>
        /// Whether the server is actively waiting for a connection
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// Whether abort was called
        /// </summary>
        public bool Aborting { get; set; }

        /// <summary>
        /// Name of the command line param you pass to an IPC enabled applicatin when you are using the IPC object
        /// to get credentials from the parent to the app.
        /// </summary>
        public static string CommandLineParamName
        {
            get
            {
                // Launch appends this prefix immediately followed by the server ID, with no space
                // between them.
                return "--oa:";
            }
        }


        /// <summary>
        /// Gets a new unique name for a server pipe.
        /// </summary>
        /// <returns>Unique string.</returns>
        public static string GetNewServerID()
        {
            // A GUID is 16 bytes, which Base64 encodes as 24 characters whose last two are "="
            // padding. Keeping the first 22 characters drops only the padding and keeps all 128
            // bits.
            Guid newGuid = Guid.NewGuid();

            // Base64 encode the GUID, replace the characters / and + and keep the first 22 characters
            string idNoSpecialChars = Convert.ToBase64String(newGuid.ToByteArray());
            // Replacing "/" and "+" leaves only letters, digits, "-" and "_", so the ID can be
            // used as a pipe name and as part of a command-line argument.
            idNoSpecialChars = idNoSpecialChars.Replace("/", "_").Replace("+", "-");
            return idNoSpecialChars.Substring(0, 22);
        }

        /// <summary>
        /// Forceably aborts the current exchange
        /// </summary>
        public void Abort()
        {
            // Aborting is set first so that a connection callback running after this point skips
            // writing the credentials.
            Aborting = true;

            if (m_PipeServer != null)
            {
                // Disconnect is only valid once a client has connected, so it is guarded. Close
                // then releases the pipe in either state.
                if (m_PipeServer.IsConnected)
                    m_PipeServer.Disconnect();
                m_PipeServer.Close();

                m_PipeServer = null;
                // IsRunning is cleared only when a pipe existed, which ends the polling loop in
                // RunWithIPCServer.
                IsRunning = false;
            }
        }

        /// <summary>
        /// Callback method to be called when a pipe has been established with the server and the named client
        /// </summary>
        /// <param name="iar">Async result</param>
        private void WaitForConnectionCallBack(IAsyncResult iar)
        {
            // Any exception in the callback, including one from a pipe closed by Abort, is written
            // to the console and swallowed. In that case IsRunning is left unchanged.
            try
            {
                if (!Aborting)
                {
                    // Get the pipe
                    NamedPipeServerStream pipeServer = (NamedPipeServerStream)iar.AsyncState;
                    // End waiting for the client
                    pipeServer.EndWaitForConnection(iar);

                    // This wraps the m_PipeServer field, which is the same object as the async
                    // state pipeServer.
                    StreamString ss = new StreamString(m_PipeServer);

                    // Setup an object to communicate the data
                    IPCUserInfo userInfo = new IPCUserInfo();

                    // Set the data to retrieve
                    userInfo.UserName = m_ServerInfo.UserName;
                    // The credentials were already normalized by UserInfoServer, so a
                    // two-character quoted placeholder arrives here as an empty string.
                    userInfo.Password = m_ServerInfo.Password;

                    // Write the data to the pipe for the retrieving application
                    ss.WriteString(userInfo.GetSerialization());

                    // Shutdown the pipe to prevent further writes and allow for the reading application to access the info
                    pipeServer.Close();
                    pipeServer = null;

                    // Clearing IsRunning after the write and close is what releases the waiting
                    // loop in RunWithIPCServer.
                    IsRunning = false;
                }
            }
            catch (Exception Exc)
            {
                Console.WriteLine(Exc.ToString());
            }
        }



    }

    /// <summary>
    /// Allows a client to connect to a named pipe server and exchange a username and password via the
    /// pipe and establish them in RAM instead of having them reside on a command line.
    /// </summary>
    public class NamedPipesCredentialsExchangeClient
    {
        /// <summary>
        /// Called by the client, makes a connection to a named pipe and then reads the username and password,
        /// then shuts down the pipe and returns the info.
        /// </summary>
        /// <param name="serverName">Name of the server (guid)</param>
        /// <param name="timeout">Timeout for the number of milliseconds elapsed before this method gives up trying to get a connection</param>
        /// <returns>User info with username and password</returns>
        public IPCUserInfo ReadData(string serverName, int timeout)
        {
            // "." connects to a pipe on the local machine, and serverName must be the ID that
            // followed the "--oa:" prefix on the command line.
            using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", serverName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation))
            {
                // Connect throws TimeoutException if no server pipe accepts the connection within
                // timeout milliseconds.
                pipeClient.Connect(timeout);
                StreamString ss = new StreamString(pipeClient);
                string userInfo = ss.ReadString();

                // Close the pipe when done
                pipeClient.Close();

                // An empty read leaves both properties null, because LoadSerialization returns
                // early for null or empty input.
                return new IPCUserInfo(userInfo);
            }
        }
    }

    /// <summary>
    /// Holds username and password info
    /// </summary>
    public class UserInfoServer
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userName">User name for server to hold</param>
        /// <param name="password">Password for server to hold</param>
        /// <param name="serverID">Server ID for server to hold</param>
        public UserInfoServer(string userName, string password, string serverID)
        {
            // The values are stored first and then normalized below, so the properties may end up
            // differing from the arguments.
            this.UserName = userName;
            this.Password = password;
            this.ServerID = serverID;

            // If there is no user name, FENMEROProcess will launch with "" as param which we interpret as a 2 char string
            // quoted dobule.
            if (UserName.Length == 2 && UserName.StartsWith("\"") && UserName.EndsWith("\""))
            {
                // A user name that is exactly two double-quote characters is a placeholder for no
                // value and becomes an empty string. A longer quoted value is kept as given.
                UserName = string.Empty;
            }

            if (Password.Length == 2 && Password.StartsWith("\"") && Password.EndsWith("\""))
            {
                // The same two-quote placeholder rule applies to the password.
                Password = string.Empty;
            }
        }

        /// <summary>
        /// User name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// ID of server pipe
        /// </summary>
        public string ServerID { get; set; }

    }

    /// <summary>
    /// Holds username and password to be serialized via IPC mechanisms
    /// </summary>
    public class IPCUserInfo
    {
        /// <summary>
        /// This is the root element name written by GetSerialization. LoadSerialization ignores the
        /// root's name and reads only its children.
        /// </summary>
        public const string SerializationName = "UserInfo";

        /// <summary>
        /// Default constructor
        /// </summary>
        public IPCUserInfo() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serialization">Serialized string</param>
        public IPCUserInfo(string serialization)
        {
            LoadSerialization(serialization);
        }

        /// <summary>
        /// Serialize the object
        /// </summary>
        /// <returns>XML string</returns>
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();

            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Indent = true;
            ws.OmitXmlDeclaration = true;

            // The output is one UserInfo element holding UserName and Password child elements,
            // indented and with no XML declaration. XmlWriter escapes markup characters in the
            // values.
            XmlWriter xmlTW = XmlWriter.Create(sb, ws);
            xmlTW.WriteStartElement(SerializationName);

            IFormatProvider culture = CultureInfo.InvariantCulture;

            xmlTW.WriteStartElement("UserName");
            xmlTW.WriteString(UserName);
            xmlTW.WriteEndElement();

            xmlTW.WriteStartElement("Password");
            xmlTW.WriteString(Password);
            xmlTW.WriteEndElement();

            xmlTW.WriteEndElement();

            // Write result and close
            xmlTW.Flush();
            // Closing the writer completes the element before the builder is read. Reading sb
            // before this point could return incomplete XML.
            xmlTW.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Load serialized XML string into the object
        /// </summary>
        /// <param name="xml">Xml string</param>
        public void LoadSerialization(string xml)
        {
            // Null or empty input leaves the object unchanged rather than throwing in LoadXml.
            if (string.IsNullOrEmpty(xml)) return;

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not loaded while
            // parsing.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xml);
            LoadSerialization(xmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load serialized XML string node into the object
        /// </summary>
        /// <param name="rootNode">Root node</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            IFormatProvider culture = CultureInfo.InvariantCulture;
            // Only direct element children are read. Unknown names are ignored, a missing element
            // leaves its property unchanged, and for duplicates the last one wins.
            foreach (XmlNode childNode in rootNode.ChildNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    switch (childNode.Name)
                    {
                        case "UserName":
                            // InnerText returns the unescaped text, reversing the escaping done by
                            // GetSerialization.
                            UserName = childNode.InnerText;
                            break;
                        case "Password":
                            Password = childNode.InnerText;
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// User name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password
        /// </summary>
        public string Password { get; set; }

    }

    #endregion
}
