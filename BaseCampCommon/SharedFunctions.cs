/*
 * Static helpers for an installation that run on Windows and, in part, elsewhere under Mono. The
 * version gates read a .ver file through ReadAppVerFile and compare its major and minor numbers
 * with fixed minimums. ReadInstallGUID decrypts a GUID from a file, and the ACL helpers grant or
 * withdraw full control for one SID, doing nothing when HasAccessControl is false.
 * GetProcessesByName finds programs by name on both platforms. Read and parse failures become
 * false or Guid.Empty, while ACL and registry errors propagate.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.Diagnostics;

namespace BaseCampCommon
{
	public class SharedFunctions
    {
        /// <summary>
        /// Parses the first line, which needs at least four dot-separated fields. A four-character
        /// first field is read as major.minor with .NET set to 100, so every .NET minimum passes.
        /// Otherwise the fields are .NET major, .NET minor, major and minor; for example,
        /// 2.0.3017.152 gives 2.0, 3017 and 152. Version takes the line before any number is
        /// parsed, so it is filled even when the result is false.
        /// </summary>
        private static bool ReadAppVerFile(string FilePath, ref double DotNetVersion, ref int MajorVersion, ref int MinorVersion, ref string Version)
        {
            bool Ret = false;
            
            try
            {
                string [] FileContent = File.ReadAllLines(FilePath);
                if (FileContent.Length > 0)
                {
                    string FileFirstLine = FileContent [0];
                    string [] VersionItems = FileFirstLine.Split(new char [] { '.' });
                    Version = FileFirstLine;
                    if (VersionItems.Length >= 4)
                    {
                        if (VersionItems [0].Length == 4)  // This means we are dealing with the new ver file
                        {
                            DotNetVersion = 100.0;
                            MajorVersion = Convert.ToInt32(VersionItems[0]);
                            MinorVersion = Convert.ToInt32(VersionItems[1]);
                        }
                        else
                        {
                            DotNetVersion = Convert.ToDouble(VersionItems[0]) + (Convert.ToDouble(VersionItems[1]) / 10.0);
                            MajorVersion = Convert.ToInt32(VersionItems[2]);
                            MinorVersion = Convert.ToInt32(VersionItems[3]);
                        }
                        Ret = true;
                    }
                }
            }
            catch { }

            return Ret;
        }

		/// <summary>
		/// True only when .NET is at least 2.0, major is at least 3017, and for majors 3017, 3018
		/// and 3019 the minor reaches 152, 93 or 35 respectively. Later majors fall to default and
		/// pass. Example: 3019.34.0.0 fails and 3019.35.0.0 passes.
		/// </summary>
		public static bool CheckVersion(string VersionFilePath, ref string Version)
        {
			bool ReturnValue = true;
			
			try
            {
				double DotNetVersion = 0.0;
				int MajorVersion = 0;
				int MinorVersion = 0;
					
				// Assigning inside the condition carries a failed read through as false.
				if (ReturnValue = ReadAppVerFile(VersionFilePath, ref DotNetVersion, ref MajorVersion, ref MinorVersion, ref Version))
                {
					if (DotNetVersion < 2.0)
						ReturnValue = false;
					else if (MajorVersion < 3017)
						ReturnValue = false;
					else
                    {
						switch (MajorVersion)
                        {
							case 3017:
								if (MinorVersion < 152)
									ReturnValue = false;
								break;
                            case 3018:
                                if (MinorVersion < 93)
                                    ReturnValue = false;
                                break;
                            case 3019:
                                if (MinorVersion < 35)
                                    ReturnValue = false;
                                break;
                            case 3020:
                            default:
                                break;
						}
                    }
				}
            }
			catch
            {
				ReturnValue = false;
			}
			
			return ReturnValue;
		}
		
		/// <summary>
		/// FilePath is the folder that holds the .ver file. Majors below 3022 fail; 3022 needs
		/// minor 303, 3023 needs minor 153, and later majors pass. Example: 2.0.3022.302 gives
		/// major 3022, minor 302 and returns false.
		/// </summary>
		public static bool CanRunWithSyncParam(string FilePath)
        {
			bool ReturnValue = true;
			
			try
            {
			    double DotNetVersion = 0.0;
				int MajorVersion = 0;
				int MinorVersion = 0;
				string Version = string.Empty;
				
				if (ReturnValue = ReadAppVerFile(FilePath + "\\FENMERO_App.ver", ref DotNetVersion, ref MajorVersion, ref MinorVersion, ref Version))
                {
					if (DotNetVersion < 2.0)
						ReturnValue = false;
					else if (MajorVersion < 3022)
						ReturnValue = false;
					else
                    {
						switch (MajorVersion)
                        {
							case 3024:
								break;
							case 3023: 
								if (MinorVersion < 153) {
									ReturnValue = false; break;
								} break;
							case 3022:
								if (MinorVersion < 303) {
									ReturnValue = false; break;
								} break;
							default: break;
						}
                    }
				}
            }
			catch
            {
				ReturnValue = false;
			}
			
			return ReturnValue;
		}
		
		/// <summary>
		/// Any failure to read, decrypt or parse the file returns Guid.Empty, so Guid.Empty means
		/// no usable GUID.
		/// </summary>
		public static Guid ReadInstallGUID(string FilePath)
        {
			Guid Ret = Guid.Empty;
			try
            {
				BinaryReader BR = new BinaryReader(File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read));
				byte[] FileContent = BR.ReadBytes((int)BR.BaseStream.Length);
				BR.Close();
				
				Encryption Encrypt = new Encryption();
                byte[] Buffer = Encrypt.Decrypt(FileContent);
				
				Ret = new Guid(System.Text.Encoding.UTF8.GetString(Buffer));
			}
			catch {
			}
			return Ret;
		}
		
		/// <summary>
		/// Windows ACLs exist only on Windows NT; elsewhere the security helpers leave the file as it is.
		/// </summary>
		public static bool HasAccessControl
        {
			get {
				return Environment.OSVersion.Platform == PlatformID.Win32NT;
			}
		}
		
		public static void SetFileSecurity(string FilePath)
        {
			if (!HasAccessControl)
				return;
			// Adds an Allow full-control rule for this SID alongside the existing rules. Errors
			// reading or writing the ACL reach the caller.
			SecurityIdentifier sid = new SecurityIdentifier ("S-1-5-32-545");
			FileSecurity Permission = File.GetAccessControl(FilePath);
			Permission.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, AccessControlType.Allow));
			File.SetAccessControl(FilePath, Permission);
		}
		
		public static void SetDirSecurity(string DirPath)
        {
			if (!HasAccessControl)
				return;
			SecurityIdentifier sid = new SecurityIdentifier ("S-1-5-32-545");
			DirectorySecurity Permission = Directory.GetAccessControl(DirPath);
			// The inheritance flags extend the grant to the files and subfolders beneath the
			// folder.
			Permission.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
			Directory.SetAccessControl(DirPath, Permission);
		}
		
		/// <summary>
		/// Takes back the grant that SetFileSecurity adds by removing Allow full control for the
		/// same SID. Other rules stay.
		/// </summary>
		public static void LowerFileSecurity(string FilePath)
        {
			if (!HasAccessControl)
				return;
			SecurityIdentifier sid = new SecurityIdentifier ("S-1-5-32-545");
			FileSecurity Permission = File.GetAccessControl(FilePath);
			Permission.RemoveAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, AccessControlType.Allow));
			File.SetAccessControl(FilePath, Permission);
		}
		
		public static void LowerDirSecurity(string DirPath)
        {
			if (!HasAccessControl)
				return;
			SecurityIdentifier sid = new SecurityIdentifier ("S-1-5-32-545");
			DirectorySecurity Permission = Directory.GetAccessControl(DirPath);
			// Uses the same inheritance flags as SetDirSecurity, so the removal matches the rule
			// that method adds.
			Permission.RemoveAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
			Directory.SetAccessControl(DirPath, Permission);
		}
		
		/// <summary>
		/// GetPublishedVersion returns this value unchanged.
		/// </summary>
		private const string PUBLISHED_VERSION = "1.0.0.56";
		public static string GetPublishedVersion
        {
			get {
				return PUBLISHED_VERSION;
			}
		}
        
        /// <summary>
        /// Needs .NET at least 3.5, major at least 3025, and minor at least 14 when the major is
        /// 3025; later majors pass through default. A four-character first field sets .NET to 100,
        /// so 3025.14.0.0 passes just as 3.5.3025.14 does.
        /// </summary>
        public static bool CheckColdStartVersion(string VersionFilePath, ref string Version)
        {
            bool ReturnValue = true;

            try
            {
                double DotNetVersion = 0.0;
                int MajorVersion = 0;
                int MinorVersion = 0;

                if (ReturnValue = ReadAppVerFile(VersionFilePath, ref DotNetVersion, ref MajorVersion, ref MinorVersion, ref Version))
                {
                    if (DotNetVersion < 3.5)
                        ReturnValue = false;
                    else if (MajorVersion < 3025)
                        ReturnValue = false;
                    else
                    {
                        switch (MajorVersion)
                        {
                            case 3025:
                                if (MinorVersion < 14)
                                    ReturnValue = false;
                                break;
                            case 3026:
                            default:
                                break;
                        }
                    }
                }
            }
            catch
            {
                ReturnValue = false;
            }

            return ReturnValue;
        }
        
        /// <summary>
        /// Gets RegistryKey to BaseCamp key
        /// </summary>
        /// <param name="Writable">If true, get's subkey with write access.</param>
        public static RegistryKey GetBaseCampRegistryKey(bool Writable)
        {
            string KeyName = "SOFTWARE";
            // On a 64-bit system this key sits under Wow6432Node, the 32-bit registry view.
            // OpenSubKey returns null when the key is missing and throws when write access is
            // requested without rights.
            if (Determine64Bit.Is64BitOperatingSystem)
                KeyName += "\\Wow6432Node";
            KeyName += "\\MelviNia\\BaseCamp";

            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyName, Writable);
        }
        
        /// <summary>
        /// Gets wether the current user has Administrator rights
        /// </summary>
        /// <returns></returns>
        public static bool IsAdministrator()
        {
            // Tests the current identity for the built-in Administrators role. A null identity
            // yields false.
            System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            if (identity != null)
            {
                System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
                return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
            return false;
        }

        /// <summary>
        /// Gets the running processes of a program by its name. Outside Windows a program run by Mono is a
        /// process of the mono runtime, so there the program is found among the file names in the command line
        /// of a mono process.
        /// </summary>
        public static Process[] GetProcessesByName(string ProcessName)
        {
            // On Windows the framework lookup is used directly, and it takes the name without
            // .exe.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return Process.GetProcessesByName(ProcessName);

            List<Process> Found = new List<Process>();
            foreach (Process Proc in Process.GetProcesses())
            {
                try
                {
                    // cmdline holds NUL-separated arguments. A process is skipped when the file
                    // name of its first argument does not start with mono. Otherwise each
                    // argument, taken after its last slash or backslash, is compared with
                    // ProcessName plus .exe, ignoring case; for example, mono /opt/app/Worker.exe
                    // matches Worker. The catch drops processes whose cmdline cannot be read.
                    string[] Args = File.ReadAllText("/proc/" + Proc.Id + "/cmdline").Split('\0');
                    if (!Path.GetFileName(Args[0]).StartsWith("mono"))
                        continue;
                    foreach (string Arg in Args)
                    {
                        // With no separator, LastIndexOfAny returns -1, so the whole argument is
                        // compared.
                        if (string.Equals(Arg.Substring(Arg.LastIndexOfAny(new char[] { '/', '\\' }) + 1), ProcessName + ".exe", StringComparison.OrdinalIgnoreCase))
                        {
                            Found.Add(Proc);
                            break;
                        }
                    }
                }
                catch
                {
                }
            }
            return Found.ToArray();
        }
	}
}
