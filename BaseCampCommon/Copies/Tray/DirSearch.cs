/*
 * Searches the file system for client executables and for two other programs, collecting the
 * client paths in ClientFiles and marking the two finds on the shared BaseCampAppInfo. A quick
 * search walks only the Program Files folders, while a full search clears both flags and walks the
 * root of every fixed drive. Search recurses depth-first and checks WasStopped on entry, so after
 * Stop each further call returns at once. Run then saves the info object to BaseCampInfo.enc under
 * the app path, whether or not the walk was stopped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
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

        public void Run()
        {
            try
            {
                if (m_bQuickSearch)
                {
                    string sPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    if (Directory.Exists(sPath)) { Search(sPath); }

                    // This variable is unset on 32-bit Windows, and Directory.Exists returns false
                    // for null, so that search is skipped there.
                    string sPathX86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                    if (Directory.Exists(sPathX86)) { Search(sPathX86); }
                }
                else
                {
                    // Only the full search resets the flags, so they describe just this scan. A
                    // quick search can only turn them on.
                    m_oBCInfo.EdgenetExists = false;
                    m_oBCInfo.FenevisionExists = false;

                    List<DriveInfo> Drives = this.GetFixedDrives();
                    foreach (DriveInfo di in Drives)
                    {
                        this.Search(di.Name);
                    }
                }

                // Reached only when nothing above threw. After an error, the error is logged and
                // the config is not written.
                m_oBCInfo.WriteConfig(m_sAppPath + @"\BaseCampInfo.enc");
            }
            catch (Exception e)
            {
                m_oErrorLog.Write(e.Message, e.Source, e.StackTrace);
            }
        }

        private List<DriveInfo> GetFixedDrives()
        {
            List<DriveInfo> FixedDrives = new List<DriveInfo>();

            try
            {
                DriveInfo[] Drives = DriveInfo.GetDrives();
                for (int i = 0; i < Drives.Length; i++)
                {
                    // Only fixed drives are kept, so removable, network and optical drives are
                    // never searched.
                    if (Drives[i].DriveType == DriveType.Fixed)
                        FixedDrives.Add(Drives[i]);
                }
            }
            catch (Exception e)
            {
                m_oErrorLog.Write(e.Message, e.Source, e.StackTrace);
            }

            return FixedDrives;
        }

        /// <summary>
        /// Only subdirectories of sDir are examined for files, never sDir itself. Any failure, such
        /// as denied access while listing sDir, is swallowed, and that branch is skipped without a
        /// log entry.
        /// </summary>
        private void Search(string sDir)
        {
            try
            {
                if (!WasStopped)
                {
                    foreach (string d in Directory.GetDirectories(sDir))
                    {
                        bool bSkip = false;
                        DirectoryInfo dirInfo = new DirectoryInfo(d);
                        // Compares the last path segment, lowercased, with three names. For
                        // example, C:\Temp gives \temp and is skipped, while C:\Temp2 gives \temp2
                        // and is searched.
                        if (dirInfo.ToString().Substring(dirInfo.ToString().LastIndexOf(@"\")).ToLower() == @"\$recycle.bin" ||
                            dirInfo.ToString().Substring(dirInfo.ToString().LastIndexOf(@"\")).ToLower() == @"\recycler" ||
                            dirInfo.ToString().Substring(dirInfo.ToString().LastIndexOf(@"\")).ToLower() == @"\temp")
                        {
                            bSkip = true;
                        }

                        if ((dirInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden && !bSkip)
                        {
                            try
                            {
                                // Matches that exact file name in d alone, and the recursion below
                                // covers deeper folders.
                                foreach (string f in Directory.GetFiles(d, "ParadigmPlus.exe"))
                                {
                                    m_oClientFiles.Add(f);
                                }

                                if (Directory.GetFiles(d, "Edgenet.exe").Length > 0) m_oBCInfo.EdgenetExists = true;
                                if (Directory.GetFiles(d, "Fenevision.exe").Length > 0) m_oBCInfo.FenevisionExists = true;
                            }
                            catch { }

                            // Runs even when a file listing in d failed above, because that error
                            // is caught inside the inner try.
                            Search(d);
                        }
                    }
                }
            }
            catch { }
        }
    }
}
