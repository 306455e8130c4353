/*
 * Walks folders looking for three executable names. Paths of the first are collected in
 * ClientFiles, while finding either of the other two sets a flag on the shared BaseCampAppInfo,
 * which is then written to BaseCampInfo.enc under the application path. Run chooses the scope: a
 * quick search covers the Program Files folders, and a full search first clears both flags and
 * then covers every fixed drive. Search recurses depth first, skipping some folders by name or
 * attribute and swallowing errors so that one unreadable folder does not end the walk. Stop sets a
 * flag that Search checks on entry, and Run still writes the config afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BaseCampCommon
{
    public class DirSearch
    {
        private List<string> m_oClientFiles;
        private bool m_bStopped;
        private bool m_bQuickSearch;
        private LogFile m_oErrorLog;
        private BaseCampAppInfo m_oBCInfo;
        private string m_sAppPath;

        /// <summary>
        /// The BaseCampAppInfo passed in is changed in place and then saved, so the caller sees the
        /// updated flags after Run.
        /// </summary>
        public DirSearch(bool QuickSearch, LogFile ErrorLog, BaseCampAppInfo BCInfo, string appPath)
        {
            m_oClientFiles = new List<string>();
            m_bQuickSearch = QuickSearch;
            m_oErrorLog = ErrorLog;
            m_oBCInfo = BCInfo;
            m_sAppPath = appPath; 
        }

        /// <summary>
        /// Filled by Search and never cleared in this class, so running again on the same instance
        /// adds the same paths a second time.
        /// </summary>
        public List<string> ClientFiles
        {
            get
            {
                return m_oClientFiles;
            }
        }

        public void Stop()
        {
            m_bStopped = true;
        }

        public bool WasStopped
        {
            get
            {
                return m_bStopped;
            }
        }

        /// <summary>
        /// Any exception here, including one from WriteConfig, is logged to the error log and not
        /// rethrown. An exception raised before WriteConfig means the config is not written.
        /// </summary>
        public void Run()
        {
            try
            {
                if (m_bQuickSearch)
                {
                    string programFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    if (Directory.Exists(programFilesDir))
                    {
                        Search(programFilesDir);
                    }
                    // GetEnvironmentVariable returns null where the variable is not defined, and
                    // Directory.Exists(null) returns false, so that search is simply skipped.
                    string programFilesx86Dir = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                    if (Directory.Exists(programFilesx86Dir))
                    { 
                        Search(programFilesx86Dir);
                    }
                }
                else
                {
                    // Only the full search resets the flags. A quick search can set them but never
                    // clears a flag set earlier.
                    m_oBCInfo.EdgenetExists = false;
                    m_oBCInfo.FenevisionExists = false;
                    foreach (DriveInfo drvInfo in GetFixedDrives())
                    {
                        Search(drvInfo.Name);
                    }
                }
                // Also reached after Stop, so a stopped search still saves the flags found so far.
                m_oBCInfo.WriteConfig(m_sAppPath + "\\BaseCampInfo.enc");
            }
            catch (Exception e)
            {
                m_oErrorLog.Write(e.Message, e.Source, e.StackTrace);
            }
        }

        /// <summary>
        /// Keeps only drives reported as fixed. On an error it logs and returns whatever was
        /// collected, possibly an empty list, in which case Run searches nothing.
        /// </summary>
        private List<DriveInfo> GetFixedDrives()
        {
            List<DriveInfo> vFixedDrives = new List<DriveInfo>();
            try
            {
                DriveInfo[] aDrives = DriveInfo.GetDrives();
                for (int iDrive = 0; iDrive < aDrives.Length; iDrive++)
                {
                    if (aDrives[iDrive].DriveType == DriveType.Fixed)
                    {
                        vFixedDrives.Add(aDrives[iDrive]);
                    }
                }
            }
            catch (Exception e)
            {
                m_oErrorLog.Write(e.Message, e.Source, e.StackTrace);
            }
            return vFixedDrives;
        }

        /// <summary>
        /// Files are looked for only in the subfolders of sDir, never in sDir itself, so a starting
        /// folder or drive root is not checked directly. An error while listing subfolders is
        /// swallowed, so the caller carries on with the next sibling.
        /// </summary>
        private void Search(string sDir)
        {
            try
            {
                if (!WasStopped)
                {

                    string[] paradigmPlusFiles;
                    string[] fenevisionFiles;
                    string[] edgeNetFiles;

                    // Paths are kept in backslash form, as on Windows, wherever the platform separates with
                    // another character.
                    string[] directories = Array.ConvertAll(Directory.GetDirectories(sDir), d => d.Replace(Path.DirectorySeparatorChar, '\\'));
                    foreach (string directory in directories)
                    {
                        bool skipDir = false;
                        DirectoryInfo info = new DirectoryInfo(directory);
                        // Compares the last path segment, lower-cased, with its leading backslash
                        // kept. For C:\Windows\Temp the substring from the last backslash is
                        // \Temp, lowered to \temp, so that folder and everything under it are
                        // skipped.
                        if (info.ToString().Substring(info.ToString().LastIndexOf("\\")).ToLower() == "\\$recycle.bin" ||
                            info.ToString().Substring(info.ToString().LastIndexOf("\\")).ToLower() == "\\recycler" ||
                            info.ToString().Substring(info.ToString().LastIndexOf("\\")).ToLower() == "\\temp")
                        {
                            skipDir = true;
                        }

                        // Hidden folders and their subtrees are never searched, nor, where the platform
                        // separates paths with another character, linked folders: a link back to a parent
                        // folder (/proc) would never end the walk.
                        if ((info.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && (Path.DirectorySeparatorChar == '\\' || (info.Attributes & FileAttributes.ReparsePoint) == 0) && !skipDir)
                        {
                            // A failure in any GetFiles call is swallowed and skips the remaining
                            // checks for this folder, but its subfolders are still searched below.
                            try
                            {
                                // A name without wildcards matches only that file in this folder,
                                // not in its subfolders, which the recursion covers. Matches are
                                // stored with backslash separators.
                                paradigmPlusFiles = Directory.GetFiles(directory, "ParadigmPlus.exe");
                                foreach (string paradigmPlusFile in paradigmPlusFiles)
                                {
                                    m_oClientFiles.Add(paradigmPlusFile.Replace(Path.DirectorySeparatorChar, '\\'));
                                }
                                edgeNetFiles = Directory.GetFiles(directory, "Edgenet.exe");
                                if (edgeNetFiles.Length > 0) 
                                {
                                    // The walk only ever sets the flags to true, never back to
                                    // false.
                                    m_oBCInfo.EdgenetExists = true;
                                }
                                fenevisionFiles = Directory.GetFiles(directory, "Fenevision.exe");
                                if (fenevisionFiles.Length > 0) 
                                {
                                    m_oBCInfo.FenevisionExists = true;
                                }
                            }
                            catch { }
                            Search(directory);
                        }
                    }
                }
            }
            catch { }
        }
    }
}
