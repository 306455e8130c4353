/*
 * Walks directories recursively and collects the full path of every ParadigmPlus.exe it finds. It
 * also sets flags on the shared BaseCampAppInfo when Seldelix.exe or Fenevision.exe is seen, then
 * writes that info to BaseCampInfo.enc under the app path. Run is the entry point and ClientFiles
 * holds the results afterwards. Stop only sets a flag that each Search call checks on entry, so
 * the walk unwinds early instead of finishing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BaseCampCommon
{
    /// <summary>
    /// This class searches the local filesystem for installed client executables.  
    /// </summary>
    public class DirSearch
    {
        /// <summary>
        /// Run never clears this list, so a second Run on the same instance appends to the first
        /// run's results.
        /// </summary>
        private List<string> m_oClientFiles;
        private bool m_bStopped;
        /// <summary>
        /// Only looks in Program Files(x86) and Program Files directories
        /// </summary>
        private bool m_bQuickSearch;
        private LogFile m_oErrorLog;
        private BaseCampAppInfo m_oBCInfo;
        private string m_sAppPath;

        /// <summary>
        /// QuickSearch limits the walk to the two Program Files roots. A full search walks every
        /// fixed drive and also resets the Seldelix and Fenevision flags before it starts.
        /// </summary>
        public DirSearch(bool QuickSearch, LogFile ErrorLog, BaseCampAppInfo BCInfo, string appPath)
        {
            m_oClientFiles = new List<string>();
            m_bQuickSearch = QuickSearch;
            m_oErrorLog = ErrorLog;
            m_oBCInfo = BCInfo;
            m_sAppPath = appPath;
        }

        public List<string> ClientFiles
        {
            get { return m_oClientFiles; }
        }

        public void Stop()
        {
            m_bStopped = true;
        }

        public bool WasStopped
        {
            get { return m_bStopped; }
        }

        public void Run()
        {
            try
            {
                if (m_bQuickSearch)
                {
                    // If this returns the same folder as the ProgramFiles(x86) variable, that tree
                    // is walked twice and its executables are listed twice.
                    string sProgramFilesDir = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
                    if (Directory.Exists(sProgramFilesDir))
                        Search(sProgramFilesDir);
                    // Where this variable is unset it returns null, Directory.Exists(null) is
                    // false, and the second search is skipped.
                    sProgramFilesDir = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                    if (Directory.Exists(sProgramFilesDir))
                        Search(sProgramFilesDir);
                }
                else
                {
                    // Only a full search clears these flags first, so a quick search can set them
                    // true but never back to false.
                    m_oBCInfo.SeldelixExists = false;
                    m_oBCInfo.FenevisionExists = false;
                    foreach (DriveInfo di in GetFixedDrives())
                    {
                        Search(di.Name);
                    }
                }
                // The config is written even after Stop, but not if an exception was thrown
                // earlier in the try.
                m_oBCInfo.WriteConfig(m_sAppPath + "\\BaseCampInfo.enc");
            }
            catch (Exception e)
            {
                m_oErrorLog.Write(e.Message, e.Source, e.StackTrace);
            }
        }

        private List<DriveInfo> GetFixedDrives()
        {
            List<DriveInfo> drives = new List<DriveInfo>();
            try
            {
                foreach (DriveInfo di in DriveInfo.GetDrives())
                {
                    // Removable, network and optical drives are left out.
                    if (di.DriveType == DriveType.Fixed)
                        drives.Add(di);
                }
            }
            catch (Exception e)
            {
                //***** handle exception
                m_oErrorLog.Write(e.Message, e.Source, e.StackTrace);
            }
            // If drive enumeration fails partway, the drives gathered so far are returned,
            // possibly none.
            return drives;
        }

        private void Search(string sDir)
        {
            // Errors inside each subfolder are caught further down, so this catch mainly covers
            // GetDirectories or attribute reads failing; that abandons the remaining siblings of
            // sDir.
            try
            {
                if (!WasStopped)
                {
                    foreach (string d in Directory.GetDirectories(sDir))
                    {
                        bool blackListedDir = false;
                        DirectoryInfo dirInfo = new DirectoryInfo(d);
                        // The name keeps its leading backslash, so "C:\Data\Temp" becomes "\temp";
                        // only exact names match, so "Temp2" is still searched.
                        string sDirName = dirInfo.ToString().Substring(dirInfo.ToString().LastIndexOf("\\")).ToLower();
                        if (string.Compare(sDirName, "\\$recycle.bin", true) == 0 || string.Compare(sDirName, "\\recycler", true) == 0 ||
                            string.Compare(sDirName, "\\temp", true) == 0)
                        {
                            blackListedDir = true;
                        }
                        //***** Hidden folders are skipped because usually the user searches get stuck in the UserData folder
                        if ((dirInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && !blackListedDir)
                        {
                            try
                            {
                                // Each lookup checks only the directory d itself, and recursion
                                // supplies the depth; files sitting directly in the starting root
                                // are never checked.
                                foreach (string sClientExe in Directory.GetFiles(d, "ParadigmPlus.exe"))
                                {
                                    m_oClientFiles.Add(sClientExe);
                                }
                                if (Directory.GetFiles(d, "Seldelix.exe").Length > 0)
                                    m_oBCInfo.SeldelixExists = true;
                                if (Directory.GetFiles(d, "Fenevision.exe").Length > 0)
                                    m_oBCInfo.FenevisionExists = true;
                            }
                            catch
                            {
                            }
                            // Recursion still happens when a file lookup above threw, for example
                            // on access denied.
                            Search(d);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
