/*
 * Static helpers for an installation: gate features on the version in a .ver file, read an
 * encrypted install GUID, widen file and folder ACLs, open the product's registry key and test for
 * administrator rights. The three version checks all go through ReadAppVerFile, which turns the
 * file's first line into a .NET version, a major and a minor number. Each check then applies its
 * own minimums per major number. Read and parse failures are caught and reported as false or
 * Guid.Empty, while ACL and registry errors reach the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

using Microsoft.Win32;
using System.Text;

namespace BaseCampCommon
{
    public class SharedFunctions
    {
        /// <summary>
        /// GetPublishedVersion returns this fixed value; it is not read from any file.
        /// </summary>
        private const string PUBLISHED_VERSION = "1.0.0.151";
        /// <summary>
        /// Returns true only when the file parses and meets the minimums: .NET at least 2.0, major
        /// at least 3017, and a minor floor for majors 3017 to 3019. Example: 2.0.3018.92 gives
        /// major 3018, minor 92 and fails, while 2.0.3018.93 passes. Majors above 3020 match no
        /// case and pass. Version receives the file's first line even when the check fails.
        /// </summary>
        public static bool CheckVersion(string VersionFilePath, ref string Version)
        {
            bool retVal = true;
            try
            {
                double DotNetVersion = 0;
                int MajorVersion = 0, MinorVersion = 0;
                // Assigning inside the condition keeps a failed read as the result, so an
                // unreadable file or one with too few fields returns false.
                if ((retVal = ReadAppVerFile(VersionFilePath, ref DotNetVersion, ref MajorVersion, ref MinorVersion, ref Version)))
                {
                    if (DotNetVersion < 2.0)
                    {
                        retVal = false;
                    }
                    else if (MajorVersion < 3017)
                    {
                        retVal = false;
                    }
                    else
                    {
                        switch (MajorVersion)
                        {
                            case 3017:
                                if (MinorVersion < 152)
                                    retVal = false;
                                break;
                            case 3018:
                                if (MinorVersion < 93)
                                    retVal = false;
                                break;
                            case 3019:
                                if (MinorVersion < 35)
                                    retVal = false;
                                break;
                            case 3020:
                                break;
                        }
                    }
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Appends the .ver file name to FilePath after a backslash, so FilePath is the folder.
        /// Majors below 3022 fail; 3022 needs minor 303, 3023 needs minor 153, and 3024 passes.
        /// Example: 3023.152.0.0 reads as major 3023, minor 152 and returns false.
        /// </summary>
        public static bool CanRunWithSyncParam(string FilePath)
        {
            bool retVal = true;
            try
            {
                double DotNetVersion = 0;
                int MajorVersion = 0, MinorVersion = 0;
                string Version = string.Empty;
                if ((retVal = ReadAppVerFile(FilePath + "\\FENMERO_App.ver", ref DotNetVersion, ref MajorVersion, ref MinorVersion, ref Version)))
                {
                    if (DotNetVersion < 2.0)
                    {
                        retVal = false;
                    }
                    else if (MajorVersion < 3022)
                    {
                        retVal = false;
                    }
                    else
                    {
                        switch (MajorVersion)
                        {
                            case 3024:
                                break;
                            case 3023:
                                if (MinorVersion < 153)
                                {
                                    retVal = false;
                                }
                                break;
                            case 3022:
                                if (MinorVersion < 303)
                                {
                                    retVal = false;
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Reads the whole file, decrypts it with Encryption and parses the UTF-8 text as a GUID.
        /// Any failure, including a missing file or text that is not a GUID, returns Guid.Empty, so
        /// callers treat Guid.Empty as not found.
        /// </summary>
        public static Guid ReadInstallGUID(string FilePath)
        {
            Guid result = Guid.Empty;
            try
            {
                BinaryReader br = new BinaryReader(File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read));
                byte[] buf = br.ReadBytes((int)br.BaseStream.Length);
                br.Close();

                Encryption myEncrypt = new Encryption();
                byte[] buf2 = myEncrypt.Decrypt(buf);
                result = new Guid(System.Text.Encoding.UTF8.GetString(buf2));
            }
            catch
            { }
            return result;
        }
        /// <summary>
        /// Adds an Allow rule that gives the built-in Users group full control of the file,
        /// alongside the rules already there. Errors reading or writing the ACL are not caught
        /// here.
        /// </summary>
        public static void SetFileSecurity(string FilePath)
        {
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            FileSecurity fileSecurity = File.GetAccessControl(FilePath);

            fileSecurity.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, AccessControlType.Allow));

            File.SetAccessControl(FilePath, fileSecurity);
        }
        /// <summary>
        /// Same grant on a folder. The inheritance flags carry it to the files and subfolders
        /// beneath the folder.
        /// </summary>
        public static void SetDirSecurity(string DirPath)
        {
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            DirectorySecurity dirSecurity = Directory.GetAccessControl(DirPath);

            dirSecurity.AddAccessRule(new FileSystemAccessRule(sid,
                FileSystemRights.FullControl,
                InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                PropagationFlags.None,
                AccessControlType.Allow));
            
            Directory.SetAccessControl(DirPath, dirSecurity);
        
        }

        public static string GetPublishedVersion
        {
            get { return PUBLISHED_VERSION; }
        }
        /// <summary>
        /// Needs .NET at least 3.5, major at least 3025, and minor at least 14 when the major is
        /// 3025. Example: 3.5.3025.14 reads as .NET 3.5, major 3025, minor 14 and passes. A
        /// four-character first field, as in 3025.14.0.0, sets .NET to 100 and also passes.
        /// </summary>
        public static bool CheckColdStartVersion(string VersionFilePath, ref string Version)
        {
            bool retVal = true;
            try
            {
                double DotNetVersion = 0;
                int MajorVersion = 0, MinorVersion = 0;
                if ((retVal = ReadAppVerFile(VersionFilePath, ref DotNetVersion, ref MajorVersion, ref MinorVersion, ref Version)))
                {
                    if (DotNetVersion < 3.5)
                    {
                        retVal = false;
                    }
                    else if (MajorVersion < 3025)
                    {
                        retVal = false;
                    }
                    else
                    {
                        switch (MajorVersion)
                        {
                            case 3025:
                                if (MinorVersion < 14)
                                    retVal = false;
                                break;
                            case 3026:
                                break;
                        }
                    }
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// This should be the one place where the registry entry is
        /// so we only have one place to modify if we change the values
        /// HKLM/Software/MelviNia/BaseCamp
        /// </summary>
        /// <param name="Writable"></param>
        /// <returns></returns>
        public static RegistryKey GetBaseCampRegistryKey(bool Writable)
        {
            // On a 64-bit system the key is looked up under Wow6432Node, the view that 32-bit
            // programs see. OpenSubKey returns null when the key is absent, so callers must check
            // for null.
            string path = "SOFTWARE";
            if (Determine64Bit.Is64BitOperatingSystem)
                path += "\\Wow6432Node";
            path += "\\MelviNia\\BaseCamp";
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path, Writable);
        }
        
        /// <summary>
        /// Checks to see if the current program is running in Administrator mode
        /// </summary>
        /// <returns></returns>
        public static bool IsAdministrator()
        {
            // Checks whether the current Windows identity is in the built-in Administrators role.
            // A null identity counts as not an administrator.
            System.Security.Principal.WindowsIdentity wi = System.Security.Principal.WindowsIdentity.GetCurrent();
            if (wi != null)
            {
                System.Security.Principal.WindowsPrincipal wp = new System.Security.Principal.WindowsPrincipal(wi);
                return wp.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
            return false;
        }
        /// <summary>
        /// Read the .ver file and get the DotNetVersion, MajorVersion and MinorVersion
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="DotNetVersion"></param>
        /// <param name="MajorVersion"></param>
        /// <param name="MinorVersion"></param>
        /// <param name="Version"></param>
        /// <returns></returns>
        private static bool ReadAppVerFile(string FilePath, ref double DotNetVersion, ref int MajorVersion, ref int MinorVersion, ref string Version)
        {
            // Only the first line is used, and it needs at least four dot-separated fields. A
            // four-character first field marks the newer layout: major and minor are fields 0 and
            // 1, and .NET is set to 100 so every .NET minimum passes. Otherwise .NET is field 0
            // plus field 1 divided by ten; for example, 3.5.3025.14 gives 3.5, 3025 and 14.
            // Version is set before parsing, so it holds the line even when parsing then fails.
            bool retVal = false;
            try
            {
                string[] vers = File.ReadAllLines(FilePath);
                if (vers.Length > 0)
                {
                    string ver = vers[0];
                    string[] VersionItems = ver.Split('.');
                    Version = ver;
                    //at least we need 4 string here...3.0.0.0, or 3017.0.0.0
                    if (VersionItems.Length >= 4)
                    {
                        if (VersionItems[0].Length == 4)
                        {
                            DotNetVersion = 100;        //no need to read .NET version here because the v100 use 3017.0.0.0
                            MajorVersion = Convert.ToInt32(VersionItems[0]);
                            MinorVersion = Convert.ToInt32(VersionItems[1]);
                        }
                        else
                        {
                            DotNetVersion = Convert.ToDouble(VersionItems[0]) + Convert.ToDouble(VersionItems[1]) / 10;
                            MajorVersion = Convert.ToInt32(VersionItems[2]);
                            MinorVersion = Convert.ToInt32(VersionItems[3]);
                        }
                        retVal = true;
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }
    }
}
