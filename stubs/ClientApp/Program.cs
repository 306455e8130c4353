// Stand-in for the client applications that Base Camp launches from a client's folder (Autoloader.exe,
// ParadigmPlus.exe): it takes the credentials as FENMEROProcess.Launch passes them and exits with the code
// written in the file ExitCode of its working folder (0 without one), or LoginFailed without a user name.
using System;
using System.IO;
using System.Reflection;
using BaseCampCommon;

// A file version from FENMEROProcess's MinimumIPCVersion on gets the credentials through the named pipe.
[assembly: AssemblyFileVersion("3033.0.0.0")]

namespace ClientApp
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string sUserName = args.Length > 0 ? args[0] : string.Empty;
            foreach (string sArg in args)
            {
                if (sArg.StartsWith(NamedPipesCredentialsExchangeServer.CommandLineParamName))
                    sUserName = new NamedPipesCredentialsExchangeClient().ReadData(sArg.Substring(NamedPipesCredentialsExchangeServer.CommandLineParamName.Length), 30000).UserName;
            }
            if (string.IsNullOrEmpty(sUserName))
                return (int)AutoloaderExitCodes.LoginFailed;

            return File.Exists("ExitCode") ? int.Parse(File.ReadAllText("ExitCode").Trim()) : 0;
        }
    }
}
