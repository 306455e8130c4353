/*
 * Holds the client's advanced scheduling and process settings and moves them between memory and an
 * XML config file. The constructor fills every setting with defaults; LoadFromConfig or
 * LoadSerialization then overlays whatever elements a file contains, and WriteConfig or
 * GetSerialization writes them back under a ClientAdvancedConfig root. Most settings are written
 * on every save, but the five Disable* flags are written only after a load has seen one of them,
 * tracked by a private flag that loading sets and only the constructor clears. The static
 * GetEmailAddressesToSendError reads just the email list from a file without building an instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;

namespace BaseCampCommon
{
    public class BaseCampAdvancedOptions
    {
        /// <summary>
        /// Saved with its date part included, so a file written on one day and read on another
        /// restores the earlier date along with the time.
        /// </summary>
        private DateTime m_sAutoloaderStartTime;
        private DateTime m_sAutoloaderEndTime;
        /// <summary>
        /// A float, so fractional hours such as 0.5 round-trip; it is written and read with the
        /// invariant culture.
        /// </summary>
        private float m_iAutoloaderFrequencyHours;
        /// <summary>
        /// Kept sorted ascending only when it comes from a file; a list given through the setter is
        /// stored in the order passed.
        /// </summary>
        private List<float> m_oAutoloaderFrequencyChoices;
        private DateTime m_sAutoSearchStartTime;
        /// <summary>
        /// Parsed with Convert.ToInt32, so a non-integer such as 2.5 in the file throws
        /// FormatException.
        /// </summary>
        private int m_iAutoSearchFrequencyDays;
        /// <summary>
        /// Delay after startup, in minutes, before the scheduled work begins.
        /// </summary>
        private int m_iStartupDelayMinutes;            //***** Default 10 minutes to let the computer startup without causing some process like Autoloader to run at the same time and take over all computer resources
        /// <summary>
        /// LoadSerialization replaces this with a new list on every call, so a reference taken
        /// before loading keeps the old addresses.
        /// </summary>
        private List<string> m_oEmailAddressesToSendError;
        private bool m_bDisableAutoloaderProcess;
        private bool m_bDisableAutoFindProcess;
        private bool m_bDisablePerformanceProcess;
        private bool m_bDisableIntegrationProcess;
        /// <summary>
        /// Defaults to true, unlike the other four Disable* flags, which default to false.
        /// </summary>
        private bool m_bDisableDatabaseSyncForAllUsers;
        /// <summary>
        /// Set by loading whenever any Disable* element appears and cleared only by
        /// SetDefaultValues in the constructor, so once an instance has loaded such a file, every
        /// later save from it writes all five flags.
        /// </summary>
        private bool m_bDisableProcessConfigsLoaded;

        public DateTime AutoloaderStartTime
        {
            get { return m_sAutoloaderStartTime; }
            set { m_sAutoloaderStartTime = value; }
        }

        public DateTime AutoloaderEndTime
        {
            get { return m_sAutoloaderEndTime; }
            set { m_sAutoloaderEndTime = value; }
        }

        public float AutoloaderFrequencyHours
        {
            get { return m_iAutoloaderFrequencyHours; }
            set { m_iAutoloaderFrequencyHours = value; }
        }

        public List<float> AutoloaderFrequencyChoices
        {
            get { return m_oAutoloaderFrequencyChoices; }
            set { m_oAutoloaderFrequencyChoices = value; }
        }

        public DateTime AutoSearchStartTime
        {
            get { return m_sAutoSearchStartTime; }
            set { m_sAutoSearchStartTime = value; }
        }

        public int AutoSearchFrequencyDays
        {
            get { return m_iAutoSearchFrequencyDays; }
            set { m_iAutoSearchFrequencyDays = value; }
        }

        /// <summary>
        /// Defaults to false, while EnableAutoSearchRunningProcesses defaults to true.
        /// </summary>
        public bool EnableAutoSearchFileSystem { get; set; }

        public bool EnableAutoSearchRunningProcesses { get; set; }

        /// <summary>
        /// Stored as a plain integer with no range applied on load, so 0 or a negative number is
        /// kept as written.
        /// </summary>
        public int StartupDelayMinutes
        {
            get { return m_iStartupDelayMinutes; }
            set { m_iStartupDelayMinutes = value; }
        }

        public List<string> EmailAddressesToSendError
        {
            get { return m_oEmailAddressesToSendError; }
            set { m_oEmailAddressesToSendError = value; }
        }

        public bool DisableAutoloaderProcess
        {
            get { return m_bDisableAutoloaderProcess; }
            set { m_bDisableAutoloaderProcess = value; }
        }

        public bool DisableAutoFindProcess
        {
            get { return m_bDisableAutoFindProcess; }
            set { m_bDisableAutoFindProcess = value; }
        }

        public bool DisablePerformanceProcess
        {
            get { return m_bDisablePerformanceProcess; }
            set { m_bDisablePerformanceProcess = value; }
        }

        public bool DisableIntegrationProcess
        {
            get { return m_bDisableIntegrationProcess; }
            set { m_bDisableIntegrationProcess = value; }
        }

        public bool DisableDatabaseSyncForAllUsers
        {
            get { return m_bDisableDatabaseSyncForAllUsers; }
            set { m_bDisableDatabaseSyncForAllUsers = value; }
        }

        /// <summary>
        /// Holds XML markup rather than plain text: it is saved as raw inner content and loaded
        /// back from the element's InnerXml. SetDefaultValues does not assign it, so it starts as
        /// null.
        /// </summary>
        public string BackgroundTaskConfiguration { get; set; }

        public bool RunningOnTerminalServer { get; set; }

        /// <summary>
        /// Defaults to 5 and, like the other integers, throws on load if the element holds
        /// non-numeric text.
        /// </summary>
        public int EmailQueueMaxSendAttempts { get; set; }

        /// <summary>
        /// If set to true, then even if web services are down the autoloader will run.
        /// </summary>
        public bool RunAutoloaderEvenIfWebServicesDown { get; set; }

        public bool ForceTerminalServicesShutdown { get; set; }

        /// <summary>
        /// Together with the end time, defaults to a full-day window; both keep their date part
        /// when saved, like the Autoloader times.
        /// </summary>
        public DateTime ForceTerminalServicesShutdownStartTime { get; set; }

        public DateTime ForceTerminalServicesShutdownEndTime { get; set; }

        /// <summary>
        /// Setting for running autoloaders for .NET apps that would be vulnerable to long startup times
        /// due to an out of date CLR that needed updated - @ client locations where user privileges did not allow the NGEN service to start
        /// </summary>
        public bool EnsureNGENServiceStarted { get; set; }

        /// <summary>
        /// Every instance starts fully populated, so loading only ever overlays values on these
        /// defaults.
        /// </summary>
        public BaseCampAdvancedOptions()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Defaults cover a full day for both the Autoloader window and the shutdown window,
        /// 12:00:00 AM through 11:59:59 PM. DateTime.Parse attaches today's date, so only the time
        /// of day is meaningful.
        /// </summary>
        private void SetDefaultValues()
        {
            // Written back in the invariant 24-hour format, this time appears as 00:00:00 and the
            // end time as 23:59:59, each after its date.
            AutoloaderStartTime = DateTime.Parse("12:00:00 AM");
            AutoloaderEndTime = DateTime.Parse("11:59:59 PM");
            AutoloaderFrequencyHours = 5;
            // The default of 5 hours is among these choices. Loaded choices replace this list only
            // if at least one of them is valid.
            AutoloaderFrequencyChoices = new List<float>(new float[] { 3f, 4f, 5f, 6f, 8f, 12f, 24f });
            EnableAutoSearchFileSystem = false;
            EnableAutoSearchRunningProcesses = true;
            // 12:00:00 PM is noon, which the invariant format writes as 12:00:00.
            AutoSearchStartTime = DateTime.Parse("12:00:00 PM");
            AutoSearchFrequencyDays = 5;
            StartupDelayMinutes = 10;
            EmailQueueMaxSendAttempts = 5;
            m_oEmailAddressesToSendError = new List<string>();
            DisableAutoloaderProcess = false;
            DisableAutoFindProcess = false;
            DisablePerformanceProcess = false;
            DisableIntegrationProcess = false;
            DisableDatabaseSyncForAllUsers = true;
            // False, so the five Disable* elements are not written until a file containing any of
            // them has been loaded.
            m_bDisableProcessConfigsLoaded = false;
            RunAutoloaderEvenIfWebServicesDown = false;
            ForceTerminalServicesShutdown = false;
            ForceTerminalServicesShutdownStartTime = DateTime.Parse("12:00:00 AM");
            ForceTerminalServicesShutdownEndTime = DateTime.Parse("11:59:59 PM");
            EnsureNGENServiceStarted = true;
        }

        /// <summary>
        /// Reads only the email list from a config file. A malformed file throws from LoadXml, and
        /// a missing file is logged and returns an empty list.
        /// </summary>
        public static List<string> GetEmailAddressesToSendError(string path, LogFile errorLog)
        {
            // Stays empty when the file is missing, the element is absent, or the element has no
            // EmailAddress children.
            List<string> list = new List<string>();
            if (File.Exists(path))
            {
                // FileShare.Read lets other readers keep the file open meanwhile; the reader is
                // closed before parsing, so a parse failure does not keep the file open.
                StreamReader sr = new StreamReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read));
                StringBuilder xml = new StringBuilder(sr.ReadToEnd());
                sr.Close();
                sr.Dispose();
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml.ToString());
                // Only a direct child of the root is matched, and the first one wins if several
                // exist; the root's own name is not checked.
                var emailNode = doc.DocumentElement.SelectSingleNode("EmailAddressesToSendError");
                if (emailNode != null)
                {
                    foreach (XmlNode subNode in emailNode.ChildNodes)
                    {
                        // Other child nodes, including comments, are skipped; InnerText turns
                        // entities such as &amp; back into &.
                        if (subNode.Name == "EmailAddress")
                        {
                            list.Add(subNode.InnerText);
                        }
                    }
                }
            }
            else
            {
                // A missing file is logged but not thrown, so the caller gets the same empty list
                // as for a file without addresses.
                errorLog.Write("Error:  File does not exist at path " + path);
            }
            return list;
        }

        /// <summary>
        /// Failures in writing the file or setting its security are logged and reported as false.
        /// The file is overwritten whole.
        /// </summary>
        public bool WriteConfig(string path, LogFile errorLog)
        {
            // Built before the try block, so an exception while producing the XML reaches the
            // caller without being logged and the file on disk is untouched.
            StringBuilder sbConfig = new StringBuilder(GetSerialization());

            try
            {
                // StreamWriter(path) creates or truncates the file and writes UTF-8.
                StreamWriter sw = new StreamWriter(path);
                sw.Write(sbConfig);
                sw.Close();
                sw.Dispose();
                // Runs after the writer is closed; if it throws, the new content is already on
                // disk but the method still returns false.
                SharedFunctions.SetFileSecurity(path);
            }
            catch (Exception ex)
            {
                errorLog.Write("Error:  Cannot write advanced configuration file.  " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only when the file is missing. Parse errors propagate to the caller.
        /// </summary>
        public bool LoadFromConfig(string path, LogFile errorLog)
        {
            if (File.Exists(path))
            {
                // StreamReader detects a byte order mark and otherwise reads UTF-8, which matches
                // what WriteConfig saves.
                StreamReader sr = new StreamReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read));
                StringBuilder xml = new StringBuilder(sr.ReadToEnd());
                sr.Close();
                sr.Dispose();
                // Loads into this instance in place, so settings not in the file keep whatever the
                // instance already held, defaults or an earlier load.
                LoadSerialization(xml.ToString());
            }
            else
            {
                errorLog.Write("Error:  File does not exist at path " + path);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Times and floats use the invariant culture so the file reads back on any machine locale.
        /// Booleans are written as True or False, which Convert.ToBoolean accepts.
        /// </summary>
        public string GetSerialization()
        {
            //***** xml serialzation
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Without the declaration the text starts at the root element; a StringBuilder-backed
            // writer would otherwise declare UTF-16, which would not match the UTF-8 file
            // WriteConfig saves.
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;

            StringBuilder sb = new StringBuilder();
            XmlWriter xtw = XmlWriter.Create(sb, settings);

            xtw.WriteStartElement("ClientAdvancedConfig");
            {
                xtw.WriteStartElement("AutoloaderStartTime");
                {
                    // The invariant general format puts month before day and uses a 24-hour clock,
                    // the layout Convert.ToDateTime with the invariant culture expects on load.
                    xtw.WriteString(AutoloaderStartTime.ToString(CultureInfo.InvariantCulture));
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("AutoloaderEndTime");
                {
                    xtw.WriteString(AutoloaderEndTime.ToString(CultureInfo.InvariantCulture));
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("AutoloaderFrequencyHours");
                {
                    xtw.WriteString(AutoloaderFrequencyHours.ToString(CultureInfo.InvariantCulture));
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("AutoloaderFrequencyChoices");
                {
                    // An empty list writes an empty element; loading that keeps the existing
                    // choices, because no valid Choice is found.
                    foreach (var f in AutoloaderFrequencyChoices)
                    {
                        xtw.WriteStartElement("Choice");
                        {
                            xtw.WriteString(f.ToString(CultureInfo.InvariantCulture));
                        }
                        xtw.WriteEndElement();
                    }
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("EnableAutoSearchFileSystem");
                {
                    xtw.WriteString(EnableAutoSearchFileSystem.ToString());
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("EnableAutoSearchRunningProcesses");
                {
                    xtw.WriteString(EnableAutoSearchRunningProcesses.ToString());
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("AutoSearchStartTime");
                {
                    xtw.WriteString(AutoSearchStartTime.ToString(CultureInfo.InvariantCulture));
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("AutoSearchFrequencyDays");
                {
                    xtw.WriteString(AutoSearchFrequencyDays.ToString());
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("StartupDelayMinutes");
                {
                    xtw.WriteString(StartupDelayMinutes.ToString());
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("BackgroundTaskConfiguration");
                {
                    // Written raw, not escaped, so that its InnerXml round-trips through
                    // LoadSerialization. It must already be well-formed XML, or the output will be
                    // broken.
                    xtw.WriteRaw(BackgroundTaskConfiguration);
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("RunningOnTerminalServer");
                {
                    xtw.WriteString(RunningOnTerminalServer.ToString());
                }
                xtw.WriteEndElement();                
                xtw.WriteStartElement("EmailQueueMaxSendAttempts");
                {
                    xtw.WriteString(EmailQueueMaxSendAttempts.ToString());
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("RunAutoloaderEvenIfWebServicesDown");
                {
                    xtw.WriteString(RunAutoloaderEvenIfWebServicesDown.ToString());
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("EmailAddressesToSendError");
                {
                    foreach (var emailAddress in EmailAddressesToSendError)
                    {
                        xtw.WriteStartElement("EmailAddress");
                        {
                            // WriteString stores characters such as & and < as entities, and
                            // InnerText restores them on load.
                            xtw.WriteString(emailAddress);
                        }
                        xtw.WriteEndElement();
                    }
                }
                xtw.WriteEndElement();
                // The Disable* settings are written only if the file they were loaded from
                // contained them, so defaults are not pushed into files that never had them.
                if (m_bDisableProcessConfigsLoaded)
                {
                    xtw.WriteStartElement("DisableAutoloaderProcess");
                    {
                        xtw.WriteString(DisableAutoloaderProcess.ToString());
                    }
                    xtw.WriteEndElement();
                    xtw.WriteStartElement("DisableAutoFindProcess");
                    {
                        xtw.WriteString(DisableAutoFindProcess.ToString());
                    }
                    xtw.WriteEndElement();
                    xtw.WriteStartElement("DisablePerformanceProcess");
                    {
                        xtw.WriteString(DisablePerformanceProcess.ToString());
                    }
                    xtw.WriteEndElement();
                    xtw.WriteStartElement("DisableIntegrationProcess");
                    {
                        xtw.WriteString(DisableIntegrationProcess.ToString());
                    }
                    xtw.WriteEndElement();
                    xtw.WriteStartElement("DisableDatabaseSyncForAllUsers");
                    {
                        xtw.WriteString(DisableDatabaseSyncForAllUsers.ToString());
                    }
                    xtw.WriteEndElement();
                }
                xtw.WriteStartElement("ForceTerminalServicesShutdown");
                {
                    xtw.WriteString(ForceTerminalServicesShutdown.ToString());
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("ForceTerminalServicesShutdownStartTime");
                {
                    xtw.WriteString(ForceTerminalServicesShutdownStartTime.ToString(CultureInfo.InvariantCulture));
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("ForceTerminalServicesShutdownEndTime");
                {
                    xtw.WriteString(ForceTerminalServicesShutdownEndTime.ToString(CultureInfo.InvariantCulture));
                }
                xtw.WriteEndElement();
                xtw.WriteStartElement("EnsureNGENServiceStarted");
                {
                    xtw.WriteString(EnsureNGENServiceStarted.ToString());
                }
                xtw.WriteEndElement();
            }
            xtw.WriteEndElement();

            // Flush and Close push buffered output into the StringBuilder; reading it before this
            // could miss the closing tags.
            xtw.Flush();
            xtw.Close();

            return sb.ToString();
        }

        /// <summary>
        /// The whole string is parsed first, so malformed XML throws XmlException before any
        /// setting changes; with XmlResolver null, external resources referenced by the document
        /// are not fetched.
        /// </summary>
        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(serialization);
            LoadSerialization(doc.DocumentElement);
        }

        /// <summary>
        /// Each missing element keeps its current value, except the email list, which is always
        /// reset. Malformed values throw, and settings already applied stay applied.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            // SelectSingleNode with a bare name looks only at direct children of node and takes
            // the first match, so a duplicated element uses its first value.
            XmlNode subNode = node.SelectSingleNode("AutoloaderStartTime");
            if (subNode != null)
            {
                // Text without a date part, such as 08:00:00, gets the current date from the
                // conversion.
                AutoloaderStartTime = Convert.ToDateTime(subNode.InnerText, CultureInfo.InvariantCulture);
            }
            subNode = node.SelectSingleNode("AutoloaderEndTime");
            if (subNode != null)
            {
                AutoloaderEndTime = Convert.ToDateTime(subNode.InnerText, CultureInfo.InvariantCulture);
            }
            subNode = node.SelectSingleNode("AutoloaderFrequencyHours");
            if (subNode != null)
            {
                // No range is applied here, so this value need not be among the choices read next;
                // for example 7 with choices {3, 6} loads as written.
                AutoloaderFrequencyHours = Convert.ToSingle(subNode.InnerText, CultureInfo.InvariantCulture);
            }
            subNode = node.SelectSingleNode("AutoloaderFrequencyChoices");
            if (subNode != null)
            {
                var autoFreqs = new List<float>();
                foreach (XmlNode choiceNode in subNode.ChildNodes)
                {
                    if (choiceNode.Name == "Choice")
                    {
                        float freq = 0f;
                        // Choices outside 0.5 to 24 hours, or unparsable, are dropped. For
                        // example, 0.25 and 48 are discarded, while 0.5 and 24 are kept.
                        if (float.TryParse(choiceNode.InnerText, NumberStyles.Number, CultureInfo.InvariantCulture, out freq) && (freq >= 0.5f && freq <= 24))
                        {
                            autoFreqs.Add(freq);
                        }
                    }
                }
                // If every Choice was dropped or none existed, the previous list stays, so a file
                // whose choices are all out of range, such as {48, 0.25}, keeps the current list.
                if (autoFreqs.Count > 0)
                {
                    // The parsed list replaces the old one outright and duplicates are kept, so
                    // {4, 4, 8} stays three entries.
                    AutoloaderFrequencyChoices = autoFreqs;
                    // Sorted ascending regardless of the order in the file, so for example {12, 3,
                    // 6} becomes {3, 6, 12}.
                    AutoloaderFrequencyChoices.Sort(delegate(float f1, float f2) { return f1.CompareTo(f2); });
                }
            }
            subNode = node.SelectSingleNode("EnableAutoSearchFileSystem");
            if (subNode != null)
            {
                // Convert.ToBoolean accepts True or False in any case with surrounding whitespace,
                // and throws FormatException on other text such as 1 or yes.
                EnableAutoSearchFileSystem = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("EnableAutoSearchRunningProcesses");
            if (subNode != null)
            {
                EnableAutoSearchRunningProcesses = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("AutoSearchStartTime");
            if (subNode != null)
            {
                AutoSearchStartTime = Convert.ToDateTime(subNode.InnerText, CultureInfo.InvariantCulture);
            }
            subNode = node.SelectSingleNode("AutoSearchFrequencyDays");
            if (subNode != null)
            {
                // Integers are parsed with the current culture, matching the culture-free ToString
                // used when writing.
                AutoSearchFrequencyDays = Convert.ToInt32(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("StartupDelayMinutes");
            if (subNode != null)
            {
                StartupDelayMinutes = Convert.ToInt32(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("BackgroundTaskConfiguration");
            if (subNode != null)
            {
                // InnerXml keeps nested markup as text, so child elements come back intact for the
                // raw write in GetSerialization; an empty element yields an empty string, not
                // null.
                BackgroundTaskConfiguration = subNode.InnerXml;
            }
            subNode = node.SelectSingleNode("RunningOnTerminalServer");
            if (subNode != null)
            {
                RunningOnTerminalServer = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("EmailQueueMaxSendAttempts");
            if (subNode != null)
            {
                EmailQueueMaxSendAttempts = Convert.ToInt32(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("RunAutoloaderEvenIfWebServicesDown");
            if (subNode != null)
            {
                RunAutoloaderEvenIfWebServicesDown = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("EmailAddressesToSendError");
            // Reset before lookup, so a file with no email element clears any addresses set
            // earlier.
            EmailAddressesToSendError = new List<string>();
            if (subNode != null)
            {
                foreach (XmlNode addressNode in subNode.ChildNodes)
                {
                    if (addressNode.Name == "EmailAddress")
                    {
                        EmailAddressesToSendError.Add(addressNode.InnerText);
                    }
                }
            }
            subNode = node.SelectSingleNode("DisableAutoloaderProcess");
            if (subNode != null)
            {
                // Setting this flag whenever any Disable element is present makes the next save
                // write all five of them.
                m_bDisableProcessConfigsLoaded = true;
                // The flag is raised before the conversion, so even a value that then throws
                // leaves it set.
                DisableAutoloaderProcess = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("DisableAutoFindProcess");
            if (subNode != null)
            {
                m_bDisableProcessConfigsLoaded = true;
                DisableAutoFindProcess = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("DisablePerformanceProcess");
            if (subNode != null)
            {
                m_bDisableProcessConfigsLoaded = true;
                DisablePerformanceProcess = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("DisableIntegrationProcess");
            if (subNode != null)
            {
                m_bDisableProcessConfigsLoaded = true;
                DisableIntegrationProcess = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("DisableDatabaseSyncForAllUsers");
            if (subNode != null)
            {
                m_bDisableProcessConfigsLoaded = true;
                DisableDatabaseSyncForAllUsers = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("ForceTerminalServicesShutdown");
            if (subNode != null)
            {
                 ForceTerminalServicesShutdown = Convert.ToBoolean(subNode.InnerText);
            }
            subNode = node.SelectSingleNode("ForceTerminalServicesShutdownStartTime");
            if (subNode != null)
            {
                ForceTerminalServicesShutdownStartTime = Convert.ToDateTime(subNode.InnerText, CultureInfo.InvariantCulture);
            }
            subNode = node.SelectSingleNode("ForceTerminalServicesShutdownEndTime");
            if (subNode != null)
            {
                ForceTerminalServicesShutdownEndTime = Convert.ToDateTime(subNode.InnerText, CultureInfo.InvariantCulture);
            }
            subNode = node.SelectSingleNode("EnsureNGENServiceStarted");
            if (subNode != null)
                EnsureNGENServiceStarted = Convert.ToBoolean(subNode.InnerText);

        }
    }
}
