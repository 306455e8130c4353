/*
 * Holds the client's advanced settings (autoloader and auto-search schedules, per-process disable
 * switches, a terminal-server shutdown window, error e-mail recipients and several flags) and
 * moves them to and from a flat XML document whose root element is ClientAdvancedConfig. The
 * constructor runs SetDefaultValues, so an object carries defaults for most settings before any
 * file is read. LoadFromConfig reads the file text and hands it to LoadSerialization, which
 * overwrites a setting only when its element is present, except the e-mail list, which it always
 * replaces. WriteConfig turns the object back into text with GetSerialization and writes it to
 * disk. The static GetEmailAddressesToSendError reads just the recipients from such a file without
 * building an object.
 */
namespace BaseCampCommon
{
    using System;
    using System.Globalization;
    using System.Xml;
    using System.Text;
    using System.IO;
    using System.Collections.Generic;

    /// <summary>
    /// Plain get/set properties with no validation; the only range check on input happens when
    /// LoadSerialization reads the frequency choices.
    /// </summary>
    public class BaseCampAdvancedOptions
    {
        DateTime m_sAutoloaderStartTime;
        /// <summary>
        /// The default comes from a time-only string, so its date part is the day the object was
        /// built; the value is written and read with the invariant culture.
        /// </summary>
        public DateTime AutoloaderStartTime
        {
            get { return m_sAutoloaderStartTime; }
            set { m_sAutoloaderStartTime = value; }
        }

        DateTime m_sAutoloaderEndTime;
        public DateTime AutoloaderEndTime
        {
            get { return m_sAutoloaderEndTime; }
            set { m_sAutoloaderEndTime = value; }
        }

        /// <summary>
        /// Not checked against AutoloaderFrequencyChoices or against the 0.5 to 24 range when it is
        /// loaded.
        /// </summary>
        float m_iAutoloaderFrequencyHours;
        public float AutoloaderFrequencyHours
        {
            get { return m_iAutoloaderFrequencyHours; }
            set { m_iAutoloaderFrequencyHours = value; }
        }

        /// <summary>
        /// When it comes from LoadSerialization the list is ascending and holds only values from
        /// 0.5 to 24; the setter does no checking.
        /// </summary>
        List<float> m_oAutoloaderFrequencyChoices;
        public List<float> AutoloaderFrequencyChoices
        {
            get { return m_oAutoloaderFrequencyChoices; }
            set { m_oAutoloaderFrequencyChoices = value; }
        }

        DateTime m_sAutoSearchStartTime;
        public DateTime AutoSearchStartTime
        {
            get { return m_sAutoSearchStartTime; }
            set { m_sAutoSearchStartTime = value; }
        }

        int m_iAutoSearchFrequencyDays;
        public int AutoSearchFrequencyDays
        {
            get { return m_iAutoSearchFrequencyDays; }
            set { m_iAutoSearchFrequencyDays = value; }
        }


        public bool EnableAutoSearchFileSystem { get; set; }
        public bool EnableAutoSearchRunningProcesses { get; set; }

        int m_iStartupDelayMinutes;
        public int StartupDelayMinutes
        {
            get { return m_iStartupDelayMinutes; }
            set { m_iStartupDelayMinutes = value; }
        }

        /// <summary>
        /// LoadSerialization replaces this with a new list on every call, even when the document
        /// has no EmailAddressesToSendError element; GetSerialization enumerates it, so it must not
        /// be null when serializing.
        /// </summary>
        List<string> m_oEmailAddressesToSendError;
        public List<string> EmailAddressesToSendError
        {
            get { return m_oEmailAddressesToSendError; }
            set { m_oEmailAddressesToSendError = value; }
        }

        bool m_bDisableAutoloaderProcess;
        public bool DisableAutoloaderProcess
        {
            get { return m_bDisableAutoloaderProcess; }
            set { m_bDisableAutoloaderProcess = value; }
        }

        bool m_bDisableAutoFindProcess;
        public bool DisableAutoFindProcess
        {
            get { return m_bDisableAutoFindProcess; }
            set { m_bDisableAutoFindProcess = value; }
        }

        bool m_bDisablePerformanceProcess;
        public bool DisablePerformanceProcess
        {
            get { return m_bDisablePerformanceProcess; }
            set { m_bDisablePerformanceProcess = value; }
        }

        bool m_bDisableIntegrationProcess;
        public bool DisableIntegrationProcess
        {
            get { return m_bDisableIntegrationProcess; }
            set { m_bDisableIntegrationProcess = value; }
        }

        /// <summary>
        /// The only Disable flag whose default is true.
        /// </summary>
        bool m_bDisableDatabaseSyncForAllUsers;
        public bool DisableDatabaseSyncForAllUsers
        {
            get { return m_bDisableDatabaseSyncForAllUsers; }
            set { m_bDisableDatabaseSyncForAllUsers = value; }
        }

        /// <summary>
        /// Set by LoadSerialization once any of the five Disable elements is found;
        /// GetSerialization writes all five only while it is true. A file that never had them
        /// therefore gets none back, and changing a Disable property on an object that loaded none
        /// of them does not reach the written XML. Example: a file with only DisableAutoFindProcess
        /// set to True sets the flag, so the next write emits all five, the other four with their
        /// current values.
        /// </summary>
        bool m_bDisableProcessConfigsLoaded;

        /// <summary>
        /// Holds an XML fragment, not plain text: GetSerialization inserts it unescaped with
        /// WriteRaw and LoadSerialization reads it back as InnerXml. SetDefaultValues gives it no
        /// value.
        /// </summary>
        public string BackgroundTaskConfiguration { get; set; }

        public bool RunningOnTerminalServer { get; set; }

        public int EmailQueueMaxSendAttempts { get; set; }

        public bool RunAutoloaderEvenIfWebServicesDown { get; set; }

        public bool ForceTerminalServicesShutdown { get; set; }
        /// <summary>
        /// The shutdown window defaults to 12:00:00 AM through 11:59:59 PM on the current date,
        /// stored the same way as the autoloader window.
        /// </summary>
        public DateTime ForceTerminalServicesShutdownStartTime { get; set; }
        public DateTime ForceTerminalServicesShutdownEndTime { get; set; }

        public bool EnsureNGENServiceStarted { get; set; }

        public BaseCampAdvancedOptions()
        {
            SetDefaultValues();
        }

        void SetDefaultValues()
        {
            // A time-only string parses to that time on the current date, using the current
            // culture.
            AutoloaderStartTime = DateTime.Parse("12:00:00 AM");
            AutoloaderEndTime = DateTime.Parse("11:59:59 PM");
            AutoloaderFrequencyHours = 5;

            // Already ascending, the same order LoadSerialization produces after it sorts a loaded
            // list.
            AutoloaderFrequencyChoices = new List<float>() { 3, 4, 5, 6, 8, 12, 24 }; 

            EnableAutoSearchFileSystem = false;
            EnableAutoSearchRunningProcesses = true;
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
            // Starts false so a new object's serialization leaves out the Disable elements until a
            // loaded document has supplied at least one.
            m_bDisableProcessConfigsLoaded = false;
            RunAutoloaderEvenIfWebServicesDown = false;
            ForceTerminalServicesShutdown = false;

            ForceTerminalServicesShutdownStartTime = DateTime.Parse("12:00:00 AM");
            ForceTerminalServicesShutdownEndTime = DateTime.Parse("11:59:59 PM");
            EnsureNGENServiceStarted = true;
        }

        /// <summary>
        /// Returns the text of each EmailAddress child of the root's EmailAddressesToSendError
        /// element, in document order, skipping children with other names. A missing file is logged
        /// to errorLog and yields an empty list, as does a file without that element; malformed XML
        /// throws from LoadXml and is not logged.
        /// </summary>
        public static List<string> GetEmailAddressesToSendError(string path, LogFile errorLog)
        {
            List<string> emailAddressesToSendError = new List<string>();

            if (File.Exists(path))
            {
                StreamReader sr;
                StringBuilder sb;
                // Opened for reading only, so a file that this process may not write still reads.
                sr = new StreamReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read));
                sb = new StringBuilder(sr.ReadToEnd());
                sr.Close();
                sr.Dispose();

                XmlDocument dom = new XmlDocument();
                // A null resolver keeps LoadXml from fetching any external DTD or entity that the
                // text refers to.
                dom.XmlResolver = null;
                dom.LoadXml(sb.ToString());

                // Email Addresses To Send Error
                XmlNode node = dom.DocumentElement.SelectSingleNode("EmailAddressesToSendError");

                if (node != null)
                {
                    foreach (XmlNode choiceNode in node.ChildNodes)
                    {
                        if (choiceNode.Name == "EmailAddress")
                            emailAddressesToSendError.Add(choiceNode.InnerText);
                    }
                }
            }
            else
            {
                errorLog.Write("Error:  File does not exist at path " + path);
            }

            return emailAddressesToSendError;
        }

        /// <summary>
        /// Writes properties to the advanced config file using a simple XML format.
        /// </summary>
        public bool WriteConfig(string path, LogFile errorLog)
        {
            // Serialization runs before the try, so an exception from GetSerialization reaches the
            // caller instead of being logged and turned into false.
            StringBuilder sb = new StringBuilder(GetSerialization());

            try
            {
                // StreamWriter(path) creates the file or replaces its whole content, writing UTF-8
                // text.
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.Write(sb);
                }
                // Runs after the writer is disposed, so the file is closed; if this call throws,
                // the method logs and returns false even though the new content is already on
                // disk.
                SharedFunctions.SetFileSecurity(path);        
            }
            catch (Exception x)
            {
                errorLog.Write("Error:  Cannot write advanced configuration file.  " + x.ToString());

                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads an XML file with the format produced by WriteConfig() to populate this 
        /// object.
        /// </summary>
        public bool LoadFromConfig(string path, LogFile errorLog)
        {
            // Returns false only for a missing file. Malformed XML or a bad value, such as
            // StartupDelayMinutes holding ten in words, throws out of LoadSerialization uncaught,
            // and settings assigned before the bad element stay changed.
            if (File.Exists(path))
            {
                StringBuilder sb;
                using (StreamReader sr = new StreamReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    sb = new StringBuilder(sr.ReadToEnd());
                }

                LoadSerialization(sb.ToString());
            }
            else
            {
                errorLog.Write("Error:  File does not exist at path " + path);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the XML in memory: OmitXmlDeclaration makes the string begin directly with the
        /// ClientAdvancedConfig element, and Indent puts each element on its own line. Dates and
        /// floats use the invariant culture so their text does not depend on regional settings;
        /// ints use ToString() with the current culture, and bools come out as True or False.
        /// </summary>
        public string GetSerialization()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb, settings);

            writer.WriteStartElement("ClientAdvancedConfig");
            
            // Autoloader Start Time
            writer.WriteStartElement("AutoloaderStartTime");
            // The invariant general format is month/day/year followed by 24-hour time, so the
            // default end time is written as the date followed by 23:59:59.
            writer.WriteString(AutoloaderStartTime.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Autoloader End Time
            writer.WriteStartElement("AutoloaderEndTime");
            writer.WriteString(AutoloaderEndTime.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Autoloader Frequency Hours
            writer.WriteStartElement("AutoloaderFrequencyHours");
            writer.WriteString(AutoloaderFrequencyHours.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Autoloader Frequency Choices
            writer.WriteStartElement("AutoloaderFrequencyChoices");
            // Written in list order with no filtering, so an out-of-range value set through the
            // property is written here and then dropped on the next load.
            foreach (float choice in AutoloaderFrequencyChoices)
            {
                writer.WriteStartElement("Choice");
                writer.WriteString(choice.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            // Enable Autosearch File system
            writer.WriteStartElement("EnableAutoSearchFileSystem");
            writer.WriteString(EnableAutoSearchFileSystem.ToString());
            writer.WriteEndElement();

            // Enable Autosearch Running Processes
            writer.WriteStartElement("EnableAutoSearchRunningProcesses");
            writer.WriteString(EnableAutoSearchRunningProcesses.ToString());
            writer.WriteEndElement();

            // Autosearch Start Time
            writer.WriteStartElement("AutoSearchStartTime");
            writer.WriteString(AutoSearchStartTime.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Autosearch Frequency
            writer.WriteStartElement("AutoSearchFrequencyDays");
            writer.WriteString(AutoSearchFrequencyDays.ToString());
            writer.WriteEndElement();

            // Startup Delay Minutes
            writer.WriteStartElement("StartupDelayMinutes");
            writer.WriteString(StartupDelayMinutes.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("BackgroundTaskConfiguration");
            // WriteRaw copies the string unchanged, so it must be well-formed XML content, or the
            // whole document fails to parse when it is loaded.
            writer.WriteRaw(BackgroundTaskConfiguration);
            writer.WriteEndElement();

            writer.WriteStartElement("RunningOnTerminalServer");
            writer.WriteString(RunningOnTerminalServer.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("EmailQueueMaxSendAttempts");
            writer.WriteString(EmailQueueMaxSendAttempts.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("RunAutoloaderEvenIfWebServicesDown");
            writer.WriteString(RunAutoloaderEvenIfWebServicesDown.ToString());
            writer.WriteEndElement();

            // Email addresses to send error
            writer.WriteStartElement("EmailAddressesToSendError");
            foreach (string emailAddress in EmailAddressesToSendError)
            {
                writer.WriteStartElement("EmailAddress");
                writer.WriteString(emailAddress);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            // The five Disable elements are written together or not at all, depending on the flag.
            if (m_bDisableProcessConfigsLoaded)
            {
                writer.WriteStartElement("DisableAutoloaderProcess");
                writer.WriteString(DisableAutoloaderProcess.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("DisableAutoFindProcess");
                writer.WriteString(DisableAutoFindProcess.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("DisablePerformanceProcess");
                writer.WriteString(DisablePerformanceProcess.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("DisableIntegrationProcess");
                writer.WriteString(DisableIntegrationProcess.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("DisableDatabaseSyncForAllUsers");
                writer.WriteString(DisableDatabaseSyncForAllUsers.ToString());
                writer.WriteEndElement();
            }
            writer.WriteStartElement("ForceTerminalServicesShutdown");
            writer.WriteString(ForceTerminalServicesShutdown.ToString());
            writer.WriteEndElement();

            // Force Terminal Services Shutdown Start Time
            writer.WriteStartElement("ForceTerminalServicesShutdownStartTime");
            writer.WriteString(ForceTerminalServicesShutdownStartTime.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Force Terminal Services Shutdown End Time
            writer.WriteStartElement("ForceTerminalServicesShutdownEndTime");
            writer.WriteString(ForceTerminalServicesShutdownEndTime.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("EnsureNGENServiceStarted");
            writer.WriteString(EnsureNGENServiceStarted.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();

            // Flush and Close push the buffered output into sb; reading sb before this could miss
            // the closing tags.
            writer.Flush();
            writer.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Parses the text and passes on its root element, so the string must have a single root
        /// element, as GetSerialization produces.
        /// </summary>
        public void LoadSerialization(string serialization)
        {
            XmlDocument dom = new XmlDocument();
            dom.XmlResolver = null;
            dom.LoadXml(serialization);

            LoadSerialization(dom.DocumentElement);
        }

        /// <summary>
        /// node is the ClientAdvancedConfig element or any element with the same children. Each
        /// setting is found by child element name, so element order does not matter, and a missing
        /// element leaves the current value. Conversions are not guarded, so a malformed value
        /// throws after the settings before it have already been assigned.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            // Autoloader Start Time
            XmlNode curNode = node.SelectSingleNode("AutoloaderStartTime");

            if (curNode != null)
                AutoloaderStartTime = Convert.ToDateTime(curNode.InnerText, CultureInfo.InvariantCulture);

            // Autoloader End Time
            curNode = node.SelectSingleNode("AutoloaderEndTime");

            if (curNode != null)
                AutoloaderEndTime = Convert.ToDateTime(curNode.InnerText, CultureInfo.InvariantCulture);

            // Autoloader Frequency Hours
            curNode = node.SelectSingleNode("AutoloaderFrequencyHours");

            if (curNode != null)
                AutoloaderFrequencyHours = Convert.ToSingle(curNode.InnerText, CultureInfo.InvariantCulture);

            // Autoloader Frequency Choices
            curNode = node.SelectSingleNode("AutoloaderFrequencyChoices");

            if (curNode != null)
            {
                // clobber existing list if there's items to add
                List<float> newList = new List<float>();
                // Example: Choice values 6, 0.25, abc and 3 keep 6 and 3 (0.25 is below 0.5 and
                // abc fails to parse), which the sort turns into 3, 6. If no value survives, the
                // existing list is kept.
                foreach (XmlNode choiceNode in curNode.ChildNodes)
                {
                    if (choiceNode.Name == "Choice")
                    {
                        float freq = 0;
                        if (float.TryParse(choiceNode.InnerText, NumberStyles.Number,
                                CultureInfo.InvariantCulture, out freq))
                        {
                            if (freq >= .5 && freq <= 24) // sanity check
                                newList.Add(freq);
                        }
                    }
                }

                if (newList.Count > 0)
                {
                    AutoloaderFrequencyChoices = newList;
                    AutoloaderFrequencyChoices.Sort(delegate(float f1, float f2)
                    {
                        return f1.CompareTo(f2);
                    });
                }
            }

            // Enable Autosearch File system
            curNode = node.SelectSingleNode("EnableAutoSearchFileSystem");

            // Convert.ToBoolean accepts True or False in any letter case, with surrounding spaces;
            // any other text throws FormatException.
            if (curNode != null)
                EnableAutoSearchFileSystem = Convert.ToBoolean(curNode.InnerText);

            // Enable Autosearch Running Processes
            curNode = node.SelectSingleNode("EnableAutoSearchRunningProcesses");

            if (curNode != null)
                EnableAutoSearchRunningProcesses = Convert.ToBoolean(curNode.InnerText);

            // Autosearch Start Time
            curNode = node.SelectSingleNode("AutoSearchStartTime");

            if (curNode != null)
                AutoSearchStartTime = Convert.ToDateTime(curNode.InnerText, CultureInfo.InvariantCulture);

            // Autosearch Frequency
            curNode = node.SelectSingleNode("AutoSearchFrequencyDays");

            // Converted with the current culture; text that is not an integer throws
            // FormatException.
            if (curNode != null)
                AutoSearchFrequencyDays = Convert.ToInt32(curNode.InnerText);

            // Startup Delay Minutes
            curNode = node.SelectSingleNode("StartupDelayMinutes");

            if (curNode != null)
                StartupDelayMinutes = Convert.ToInt32(curNode.InnerText);

            // Background Task Configuration
            curNode = node.SelectSingleNode("BackgroundTaskConfiguration");

            // InnerXml returns the child markup as text, matching the fragment that
            // GetSerialization wrote with WriteRaw.
            if (curNode != null)
                BackgroundTaskConfiguration = curNode.InnerXml;

            curNode = node.SelectSingleNode("RunningOnTerminalServer");

            if (curNode != null)
                RunningOnTerminalServer = Convert.ToBoolean(curNode.InnerText);

            curNode = node.SelectSingleNode("EmailQueueMaxSendAttempts");

            if (curNode != null)
                EmailQueueMaxSendAttempts = Convert.ToInt32(curNode.InnerText);

            curNode = node.SelectSingleNode("RunAutoloaderEvenIfWebServicesDown");

            if (curNode != null)
                RunAutoloaderEvenIfWebServicesDown = Convert.ToBoolean(curNode.InnerText);

            // Email addresses to send error
            curNode = node.SelectSingleNode("EmailAddressesToSendError");

            // reset the existing email address list
            EmailAddressesToSendError = new List<string>();

            // this new email address list
            if (curNode != null)
            {
                foreach (XmlNode choiceNode in curNode.ChildNodes)
                {
                    if (choiceNode.Name == "EmailAddress")
                        EmailAddressesToSendError.Add(choiceNode.InnerText);
                }
            }

            // notice these configs were loaded
            curNode = node.SelectSingleNode("DisableAutoloaderProcess");

            if (curNode != null)
            {
                // Any one of the five elements sets the flag; the absent ones keep their current
                // values but are still written on the next serialization.
                m_bDisableProcessConfigsLoaded = true;
                DisableAutoloaderProcess = Convert.ToBoolean(curNode.InnerText);
            }

            // notice these configs were loaded
            curNode = node.SelectSingleNode("DisableAutoFindProcess");

            if (curNode != null)
            {
                m_bDisableProcessConfigsLoaded = true;
                DisableAutoFindProcess = Convert.ToBoolean(curNode.InnerText);
            }

            // notice these configs were loaded
            curNode = node.SelectSingleNode("DisablePerformanceProcess");

            if (curNode != null)
            {
                m_bDisableProcessConfigsLoaded = true;
                DisablePerformanceProcess = Convert.ToBoolean(curNode.InnerText);
            }

            // notice these configs were loaded
            curNode = node.SelectSingleNode("DisableIntegrationProcess");

            if (curNode != null)
            {
                m_bDisableProcessConfigsLoaded = true;
                DisableIntegrationProcess = Convert.ToBoolean(curNode.InnerText);
            }

            // notice these configs were loaded
            curNode = node.SelectSingleNode("DisableDatabaseSyncForAllUsers");

            if (curNode != null)
            {
                m_bDisableProcessConfigsLoaded = true;
                DisableDatabaseSyncForAllUsers = Convert.ToBoolean(curNode.InnerText);
            }

            // Force terminal services shutdown
            curNode = node.SelectSingleNode("ForceTerminalServicesShutdown");

            if (curNode != null)
                ForceTerminalServicesShutdown = Convert.ToBoolean(curNode.InnerText);

            // Force Terminal Services Shutdown Start Time
            curNode = node.SelectSingleNode("ForceTerminalServicesShutdownStartTime");

            if (curNode != null)
                ForceTerminalServicesShutdownStartTime = Convert.ToDateTime(curNode.InnerText, CultureInfo.InvariantCulture);

            // Force Terminal Services Shutdown End Time
            curNode = node.SelectSingleNode("ForceTerminalServicesShutdownEndTime");

            if (curNode != null)
                ForceTerminalServicesShutdownEndTime = Convert.ToDateTime(curNode.InnerText, CultureInfo.InvariantCulture);

            curNode = node.SelectSingleNode("EnsureNGENServiceStarted");

            if (curNode != null)
                EnsureNGENServiceStarted = Convert.ToBoolean(curNode.InnerText);
        }
    }
}
