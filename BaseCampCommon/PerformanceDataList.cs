/*
 * Defines XML-backed holders for machine performance and profile data. Each can write itself as an
 * indented XML fragment with no declaration, and read itself back from a string or an
 * already-parsed node. Writers skip values still at their constructor defaults, and readers
 * overwrite only the properties whose element is present, so reading into a freshly constructed
 * object restores the written state. PerformanceDataList and UserInfoList append the items they
 * read rather than replacing existing ones. The user list and the configurator data can be stored
 * as files: serialized to XML, passed through Encryption, written as raw bytes, then handed to
 * SharedFunctions.SetFileSecurity; loading reverses those steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;

namespace BaseCampCommon
{
    /// <summary>
    /// Container object for a list of Performance Data.  Contains performance, etc. information. 
    /// </summary>
    public class PerformanceDataList : List<PerformanceData>
    {
        /// <summary>
        /// Each backing field pairs with a plain get/set property below; the constructor and the
        /// serializer treat Guid.Empty, string.Empty and zero as "not set".
        /// </summary>
        private Guid m_gInstallGuid;
        private string m_sMachineName;
        private string m_sMachineType;
        private string m_sProcessor1Type;
        private string m_sProcessor2Type;
        private double m_dProcessor1SpeedMHz;
        private double m_dProcessor2SpeedMHz;
        private string m_sOperatingSystem;
        private double m_dRamGB;
        private double m_dHardDriveSizeGB;
        private double m_dHardDriveFreeGB;
        /// <summary>
        /// Nested list serialized inside its own InstalledPPApps wrapper element; the constructor
        /// creates it so GetSerialization can read its Count without a null check.
        /// </summary>
        private InstalledParadigmAppList m_oInstalledPPApps;
        private int m_iScreenResWidth;
        private int m_iScreenResHeight;

        public Guid InstallGuid
        {
            get { return m_gInstallGuid; }
            set { m_gInstallGuid = value; }
        }

        public string MachineName
        {
            get { return m_sMachineName; }
            set { m_sMachineName = value; }
        }

        public string MachineType
        {
            get { return m_sMachineType; }
            set { m_sMachineType = value; }
        }

        public string Processor1Type
        {
            get { return m_sProcessor1Type; }
            set { m_sProcessor1Type = value; }
        }

        public string Processor2Type
        {
            get { return m_sProcessor2Type; }
            set { m_sProcessor2Type = value; }
        }

        public double Processor1SpeedMHz
        {
            get { return m_dProcessor1SpeedMHz; }
            set { m_dProcessor1SpeedMHz = value; }
        }

        public double Processor2SpeedMHz
        {
            get { return m_dProcessor2SpeedMHz; }
            set { m_dProcessor2SpeedMHz = value; }
        }

        public string OperatingSystem
        {
            get { return m_sOperatingSystem; }
            set { m_sOperatingSystem = value; }
        }

        public double RamGB
        {
            get { return m_dRamGB; }
            set { m_dRamGB = value; }
        }

        public double HardDriveSizeGB
        {
            get { return m_dHardDriveSizeGB; }
            set { m_dHardDriveSizeGB = value; }
        }

        public double HardDriveFreeGB
        {
            get { return m_dHardDriveFreeGB; }
            set { m_dHardDriveFreeGB = value; }
        }

        public InstalledParadigmAppList InstalledPPApps
        {
            get { return m_oInstalledPPApps; }
            set { m_oInstalledPPApps = value; }
        }

        public int ScreenResWidth
        {
            get { return m_iScreenResWidth; }
            set { m_iScreenResWidth = value; }
        }

        public int ScreenResHeight
        {
            get { return m_iScreenResHeight; }
            set { m_iScreenResHeight = value; }
        }

        /// <summary>
        /// Unlike the older string fields, these version strings are tested with IsNullOrEmpty when
        /// writing, so a null value is skipped as well as an empty one.
        /// </summary>
        public string SilverLightVersion { get; set; }
        public string AdobeFlashVersion { get; set; }
        public string AdobeAirVersion { get; set; }

        /// <summary>
        /// The constructor sets -1 as the unset marker, and GetSerialization writes the element
        /// only for values above -1, so a tier of 0 is still written.
        /// </summary>
        public int RenderingTier { get; set; }

        /// <summary>
        /// The only value that GetSerialization writes unconditionally, so a default object still
        /// emits InstalledApplications with 0.
        /// </summary>
        public long InstalledApplications { get; set; }

        /// <summary>
        /// These defaults are exactly the values GetSerialization treats as absent, so changing one
        /// here means changing the matching test there, or default values will start appearing in
        /// the XML.
        /// </summary>
        public PerformanceDataList()
        {
            InstallGuid = Guid.Empty;
            MachineName = string.Empty;
            MachineType = string.Empty;
            Processor1Type = string.Empty;
            Processor2Type = string.Empty;
            Processor1SpeedMHz = 0;
            Processor2SpeedMHz = 0;
            OperatingSystem = string.Empty;
            RamGB = 0;
            HardDriveSizeGB = 0;
            m_dHardDriveFreeGB = 0;
            InstalledPPApps = new InstalledParadigmAppList();
            m_iScreenResWidth = 0;
            m_iScreenResHeight = 0;
            SilverLightVersion = string.Empty;
            AdobeAirVersion = string.Empty;
            AdobeFlashVersion = string.Empty;

            RenderingTier = -1;

            InstalledApplications = 0;
        }

        /// <summary>
        /// Gets the XML serialized information in a string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            // Indent adds whitespace between elements and OmitXmlDeclaration leaves out the xml
            // header; XmlDocument.LoadXml in LoadSerialization accepts the result because it has a
            // single root element.
            XmlWriterSettings oSettings = new XmlWriterSettings();
            oSettings.Indent = true;
            oSettings.OmitXmlDeclaration = true;
            oSettings.ConformanceLevel = ConformanceLevel.Auto;

            StringBuilder sb = new StringBuilder();
            // The writer buffers into sb, so the text is complete only after Flush/Close below.
            XmlWriter oXW = XmlWriter.Create(sb, oSettings);
            oXW.WriteStartElement("PerformanceDataList");
            // Each optional element is written only when its value differs from the constructor
            // default, so an object read back without that element keeps the same default.
            if (InstallGuid != Guid.Empty)
            {
                oXW.WriteStartElement("InstallGuid");
                oXW.WriteString(InstallGuid.ToString());
                oXW.WriteEndElement();
            }
            if (MachineName != string.Empty)
            {
                oXW.WriteStartElement("MachineName");
                oXW.WriteString(MachineName);
                oXW.WriteEndElement();
            }
            if (MachineType != string.Empty)
            {
                oXW.WriteStartElement("MachineType");
                oXW.WriteString(MachineType);
                oXW.WriteEndElement();
            }
            if (Processor1Type != string.Empty)
            {
                oXW.WriteStartElement("Processor1Type");
                oXW.WriteString(Processor1Type);
                oXW.WriteEndElement();
            }
            if (Processor2Type != string.Empty)
            {
                oXW.WriteStartElement("Processor2Type");
                oXW.WriteString(Processor2Type);
                oXW.WriteEndElement();
            }
            // Numbers are written with the invariant culture and read back with it too, so 2400.5
            // is always written as "2400.5" regardless of the machine's decimal separator. A zero
            // or negative speed, such as an absent second processor, is omitted.
            if (Processor1SpeedMHz > 0)
            {
                oXW.WriteStartElement("Processor1SpeedMHz");
                oXW.WriteString(Processor1SpeedMHz.ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            if (Processor2SpeedMHz > 0)
            {
                oXW.WriteStartElement("Processor2SpeedMHz");
                oXW.WriteString(Processor2SpeedMHz.ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            if (OperatingSystem != string.Empty)
            {
                oXW.WriteStartElement("OperatingSystem");
                oXW.WriteString(OperatingSystem);
                oXW.WriteEndElement();
            }
            if (RamGB > 0)
            {
                oXW.WriteStartElement("RamGB");
                oXW.WriteString(RamGB.ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            if (HardDriveSizeGB > 0)
            {
                oXW.WriteStartElement("HardDriveSizeGB");
                oXW.WriteString(HardDriveSizeGB.ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            if (HardDriveFreeGB > 0)
            {
                oXW.WriteStartElement("HardDriveFreeGB");
                oXW.WriteString(HardDriveFreeGB.ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            // The list writes its own content inside this wrapper, and LoadSerialization passes
            // the wrapper's InnerXml back to the list's loader.
            if (InstalledPPApps.Count > 0)
            {
                oXW.WriteStartElement("InstalledPPApps");
                InstalledPPApps.GetSerialization(oXW);
                oXW.WriteEndElement();
            }
            if (ScreenResWidth > 0)
            {
                oXW.WriteStartElement("ScreenResWidth");
                oXW.WriteString(ScreenResWidth.ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            if (ScreenResHeight > 0)
            {
                oXW.WriteStartElement("ScreenResHeight");
                oXW.WriteString(ScreenResHeight.ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            if (!string.IsNullOrEmpty(SilverLightVersion))
            {
                oXW.WriteStartElement("SilverLightVersion");
                oXW.WriteString(SilverLightVersion);
                oXW.WriteEndElement();
            }
            if (!string.IsNullOrEmpty(AdobeAirVersion))
            {
                oXW.WriteStartElement("AdobeAirVersion");
                oXW.WriteString(AdobeAirVersion);
                oXW.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(AdobeFlashVersion))
            {
                oXW.WriteStartElement("AdobeFlashVersion");
                oXW.WriteString(AdobeFlashVersion);
                oXW.WriteEndElement();
            }

            // RenderingTier is written and read with the current culture rather than the invariant
            // culture used for the other numbers.
            if (RenderingTier > -1)
            {
                oXW.WriteStartElement("RenderingTier");
                oXW.WriteString(RenderingTier.ToString());
                oXW.WriteEndElement();
            }

            // Written even when zero, so this element is always present in the output.
            oXW.WriteStartElement("InstalledApplications");
            oXW.WriteString(this.InstalledApplications.ToString());
            oXW.WriteEndElement();


            // Child records go under a Children element only when the list has items; each
            // PerformanceData writes its own element directly onto the shared writer.
            if (this.Count > 0)
            {
                oXW.WriteStartElement("Children");

                foreach (PerformanceData oPD in this)
                {
                    oPD.GetSerialization(oXW);
                }

                oXW.WriteEndElement();
            }
            // Closes the PerformanceDataList root; every WriteStartElement above has a matching
            // WriteEndElement, so the fragment is well formed.
            oXW.WriteEndElement();

            // we're done with the object, go ahead and flush it
            oXW.Flush();
            // and close it
            oXW.Close();

            // Reading sb before the Flush above could return partial text.
            return sb.ToString();
        }

        /// <summary>
        /// Loads the serialization of the object.
        /// </summary>
        /// <param name="serialization">Serialization string.</param>
        public void LoadSerialization(string serialization)
        {
            // load the xml
            XmlDocument xmlDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed text before any property is changed.
            xmlDoc.LoadXml(serialization);
            // go ahead and load from the node
            LoadSerialization(xmlDoc.DocumentElement);
        }

        /// <summary>
        /// Loads the serialization of the object.
        /// </summary>
        /// <param name="node">The node that represents the object.</param>
        public void LoadSerialization(XmlNode node)
        {
            // find all the simple values
            XmlNode foundValue = node.SelectSingleNode("InstallGuid");
            // SelectSingleNode with a bare name looks only at direct children of node and returns
            // the first match, so a duplicate element is ignored. A missing element leaves the
            // current value as it is, and text that is not a valid Guid throws FormatException,
            // leaving earlier fields already assigned.
            if (foundValue != null)
                InstallGuid = new Guid(foundValue.InnerText);

            foundValue = node.SelectSingleNode("MachineName");
            if (foundValue != null)
                MachineName = foundValue.InnerText;

            foundValue = node.SelectSingleNode("MachineType");
            if (foundValue != null)
                MachineType = foundValue.InnerText;

            foundValue = node.SelectSingleNode("Processor1Type");
            if (foundValue != null)
                Processor1Type = foundValue.InnerText;

            foundValue = node.SelectSingleNode("Processor2Type");
            if (foundValue != null)
                Processor2Type = foundValue.InnerText;

            // Parsed with the invariant culture to match the writer; text that is not a number
            // throws FormatException.
            foundValue = node.SelectSingleNode("Processor1SpeedMHz");
            if (foundValue != null)
                Processor1SpeedMHz = Convert.ToDouble(foundValue.InnerText, CultureInfo.InvariantCulture);

            foundValue = node.SelectSingleNode("Processor2SpeedMHz");
            if (foundValue != null)
                Processor2SpeedMHz = Convert.ToDouble(foundValue.InnerText, CultureInfo.InvariantCulture);

            foundValue = node.SelectSingleNode("OperatingSystem");
            if (foundValue != null)
                OperatingSystem = foundValue.InnerText;

            foundValue = node.SelectSingleNode("RamGB");
            if (foundValue != null)
                RamGB = Convert.ToDouble(foundValue.InnerText, CultureInfo.InvariantCulture);

            foundValue = node.SelectSingleNode("HardDriveSizeGB");
            if (foundValue != null)
                HardDriveSizeGB = Convert.ToDouble(foundValue.InnerText, CultureInfo.InvariantCulture);

            foundValue = node.SelectSingleNode("HardDriveFreeGB");
            if (foundValue != null)
                HardDriveFreeGB = Convert.ToDouble(foundValue.InnerText, CultureInfo.InvariantCulture);

            // The wrapper's inner markup is handed over as a string, mirroring how
            // GetSerialization wrote the list inside this wrapper.
            foundValue = node.SelectSingleNode("InstalledPPApps");
            if (foundValue != null)
                InstalledPPApps.LoadSerialization(foundValue.InnerXml);

            foundValue = node.SelectSingleNode("ScreenResWidth");
            if (foundValue != null)
                ScreenResWidth = Convert.ToInt32(foundValue.InnerText, CultureInfo.InvariantCulture);

            foundValue = node.SelectSingleNode("ScreenResHeight");
            if (foundValue != null)
                ScreenResHeight = Convert.ToInt32(foundValue.InnerText, CultureInfo.InvariantCulture);

            foundValue = node.SelectSingleNode("SilverLightVersion");
            if (foundValue != null)
                SilverLightVersion = foundValue.InnerText;

            foundValue = node.SelectSingleNode("AdobeAirVersion");
            if (foundValue != null)
                AdobeAirVersion = foundValue.InnerText;

            foundValue = node.SelectSingleNode("AdobeFlashVersion");
            if (foundValue != null)
                AdobeFlashVersion = foundValue.InnerText;

            // int.Parse and long.Parse use the current culture, matching the culture-dependent
            // ToString calls that wrote these values.
            foundValue = node.SelectSingleNode("RenderingTier");
            if (foundValue != null)
                this.RenderingTier = int.Parse(foundValue.InnerText);

            foundValue = node.SelectSingleNode("InstalledApplications");
            if (foundValue != null)
                this.InstalledApplications = long.Parse(foundValue.InnerText);

            // load the collections
            foundValue = node.SelectSingleNode("Children");
            // Every child of Children becomes a new PerformanceData. The items are added to the
            // end of this list without clearing it, so loading twice into the same object
            // duplicates the children.
            if (foundValue != null)
            {
                foreach (XmlNode xnChild in foundValue.ChildNodes)
                {
                    PerformanceData oChild = new PerformanceData();
                    oChild.LoadSerialization(xnChild);
                    this.Add(oChild);
                }
            }
        }
    }
    
    /// <summary>
    /// Simple class to hold the user info data
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Plain values serialized under a UserInfo element; empty strings, Guid.Empty and a
        /// non-positive NumberClients are treated as not set and are omitted when writing.
        /// </summary>
        private Guid m_gUserID;
        private string m_sUserName;
        private string m_sPassword;
        private int m_iNumberClients;
        private string m_sClientName;
        private string m_sClientCity;
        private string m_sClientState;
        private string m_sClientPhone;

        #region Properties
        public Guid UserID
        {
            get { return m_gUserID; }
            set { m_gUserID = value; }
        }

        public string UserName
        {
            get { return m_sUserName; }
            set { m_sUserName = value; }
        }

        public string Password
        {
            get { return m_sPassword; }
            set { m_sPassword = value; }
        }

        public int NumberClients
        {
            get { return m_iNumberClients; }
            set { m_iNumberClients = value; }
        }

        public string ClientName
        {
            get { return m_sClientName; }
            set { m_sClientName = value; }
        }

        public string ClientCity
        {
            get { return m_sClientCity; }
            set { m_sClientCity = value; }
        }

        public string ClientState
        {
            get { return m_sClientState; }
            set { m_sClientState = value; }
        }

        public string ClientPhone
        {
            get { return m_sClientPhone; }
            set { m_sClientPhone = value; }
        }
        #endregion

        /// <summary>
        /// default constructor
        /// </summary>
        public UserInfo() 
        {
            // These defaults match the "not set" tests in GetSerialization, so a default UserInfo
            // serializes to an empty UserInfo element.
            UserID = Guid.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            NumberClients = 0;
            ClientName = string.Empty;
            ClientCity = string.Empty;
            ClientState = string.Empty;
            m_sClientPhone = string.Empty;
        }

        /// <summary>
        /// Gets the serialization from the object.
        /// </summary>
        /// <param name="oWriter">XmlWriter.</param>
        public void GetSerialization(XmlWriter oWriter)
        {
            // Writes onto a writer owned by the caller, usually UserInfoList, so this method
            // neither flushes nor closes it.
            oWriter.WriteStartElement("UserInfo");
            if (UserID != Guid.Empty)
            {
                oWriter.WriteStartElement("UserID");
                oWriter.WriteString(UserID.ToString());
                oWriter.WriteEndElement();
            }
            if (UserName != string.Empty)
            {
                oWriter.WriteStartElement("UserName");
                oWriter.WriteString(UserName);
                oWriter.WriteEndElement();
            }
            if (Password != string.Empty)
            {
                oWriter.WriteStartElement("Password");
                oWriter.WriteString(Password);
                oWriter.WriteEndElement();
            }
            // Zero or a negative count is omitted, so reading back into a new UserInfo gives 0
            // either way.
            if (NumberClients > 0)
            {
                oWriter.WriteStartElement("NumberClients");
                oWriter.WriteString(NumberClients.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }
            if (ClientName != string.Empty)
            {
                oWriter.WriteStartElement("ClientName");
                oWriter.WriteString(ClientName);
                oWriter.WriteEndElement();
            }
            if (ClientCity != string.Empty)
            {
                oWriter.WriteStartElement("ClientCity");
                oWriter.WriteString(ClientCity);
                oWriter.WriteEndElement();
            }
            if (ClientState != string.Empty)
            {
                oWriter.WriteStartElement("ClientState");
                oWriter.WriteString(ClientState);
                oWriter.WriteEndElement();
            }
            if (ClientPhone != string.Empty)
            {
                oWriter.WriteStartElement("ClientPhone");
                oWriter.WriteString(ClientPhone);
                oWriter.WriteEndElement();
            }
            oWriter.WriteEndElement();
        }

        /// <summary>
        /// Loads the object with the serialization
        /// </summary>
        /// <param name="serialization">serialization as string</param>
        public void LoadSerialization(string serialization)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(serialization);

            LoadSerialization(xml.DocumentElement);
        }

        /// <summary>
        /// Loads the object with the serialization
        /// </summary>
        /// <param name="node">node containing info</param>
        public void LoadSerialization(XmlNode node)
        {
            // Same rules as the other readers: absent elements keep their current values, and a
            // malformed Guid or number throws partway through.
            XmlNode foundNode = node.SelectSingleNode("UserID");
            if (foundNode != null)
                UserID = new Guid(foundNode.InnerText);

            foundNode = node.SelectSingleNode("UserName");
            if (foundNode != null)
                UserName = foundNode.InnerText;

            foundNode = node.SelectSingleNode("Password");
            if (foundNode != null)
                Password = foundNode.InnerText;

            foundNode = node.SelectSingleNode("NumberClients");
            // Parsed with the invariant culture to match the invariant ToString in
            // GetSerialization.
            if (foundNode != null)
                NumberClients = Convert.ToInt32(foundNode.InnerText, CultureInfo.InvariantCulture);

            foundNode = node.SelectSingleNode("ClientName");
            if (foundNode != null)
                ClientName = foundNode.InnerText;

            foundNode = node.SelectSingleNode("ClientCity");
            if (foundNode != null)
                ClientCity = foundNode.InnerText;

            foundNode = node.SelectSingleNode("ClientState");
            if (foundNode != null)
                ClientState = foundNode.InnerText;

            foundNode = node.SelectSingleNode("ClientPhone");
            if (foundNode != null)
                ClientPhone = foundNode.InnerText;
        }
    }

    /// <summary>
    /// List of information about users of the configurator
    /// </summary>
    public class UserInfoList : List<UserInfo>
    {
        /// <summary>
        /// Writes the file.
        /// </summary>
        public void WriteFile(string Path)
        {
            // The whole list becomes one XML string before encryption, so the file holds a single
            // encrypted blob rather than one blob per user.
            string xml = this.GetSerialization();

            // Encrypt takes the string directly; LoadFromFile decodes the decrypted bytes as
            // UTF-8, so reading the file back depends on Encrypt's string-to-byte step using that
            // same encoding.
            Encryption encryption = new Encryption();
            byte[] encryptedBytes = encryption.Encrypt(xml);

            // FileMode.Create replaces any existing file at Path, so the previous contents are
            // lost even if encryption produced fewer bytes.
            BinaryWriter binWriter = new BinaryWriter(File.Open(Path, FileMode.Create));
            binWriter.Write(encryptedBytes);
            binWriter.Close();

            // Called after the writer is closed, so the file is complete and no longer held open
            // when its security settings are applied.
            SharedFunctions.SetFileSecurity(Path);
        }

        /// <summary>
        /// Reads the file.
        /// The file should already be encrypted.
        /// </summary>
        public void LoadFromFile(string Path)
        {
            // A missing file is not an error: the list is left as it was, with no exception.
            if (File.Exists(Path))
            {
                BinaryReader binReader = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));
                // Reads the whole file into one array; the cast to int limits this to files whose
                // length fits in an int.
                byte[] encrypted = binReader.ReadBytes((int)binReader.BaseStream.Length);
                binReader.Close();

                Encryption encryption = new Encryption();
                byte[] decrypted = encryption.Decrypt(encrypted);

                // The decrypted bytes are treated as UTF-8 XML and their users are appended to
                // this list.
                this.LoadSerialization(Encoding.UTF8.GetString(decrypted));
            }
        }

        /// <summary>
        /// Gets the XML serialized information in a string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            // Same writer setup as PerformanceDataList.GetSerialization: an indented fragment with
            // no declaration, built in memory.
            XmlWriterSettings oSettings = new XmlWriterSettings();
            oSettings.Indent = true;
            oSettings.OmitXmlDeclaration = true;
            oSettings.ConformanceLevel = ConformanceLevel.Auto;

            StringBuilder sb = new StringBuilder();
            XmlWriter oXW = XmlWriter.Create(sb, oSettings);
            // An empty list still produces an empty UserInfoList element, so LoadSerialization can
            // read it back as zero users.
            oXW.WriteStartElement("UserInfoList");

            foreach (UserInfo oUI in this)
            {
                oUI.GetSerialization(oXW);
            }

            oXW.WriteEndElement();

            // we're done with the object, go ahead and flush it
            oXW.Flush();
            // and close it
            oXW.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Gets the serialization from the object.
        /// </summary>
        /// <param name="oWriter">XmlWriter.</param>
        public void GetSerialization(XmlWriter oWriter)
        {
            // This overload nests the list in a larger document on the caller's writer, leaving
            // flushing and closing to the caller.
            oWriter.WriteStartElement("UserInfoList");

            foreach (UserInfo oUI in this)
            {
                oUI.GetSerialization(oWriter);
            }

            oWriter.WriteEndElement();
        }

        /// <summary>
        /// Loads the object with the serialization
        /// </summary>
        /// <param name="sXML">serialization as string</param>
        public void LoadSerialization(string sXML)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(sXML);

            XmlNode node = xml.DocumentElement;

            // Every child of the root is read as a UserInfo whatever its element name, and the
            // results are appended without clearing existing entries. Indentation whitespace is
            // not loaded as nodes because XmlDocument drops insignificant whitespace by default.
            foreach (XmlNode n in node.ChildNodes)
            {
                UserInfo ui = new UserInfo();
                ui.LoadSerialization(n);
                Add(ui);
            }
        }
    }

    /// <summary>
    /// Groups three timing lists and writes them, encrypted, to a file only when AllowWriteToFile
    /// is set.
    /// </summary>
    public class ConfiguratorPerformanceData
    {
        /// <summary>
        /// False after construction, so WriteFile does nothing until a caller turns this on.
        /// </summary>
        public bool AllowWriteToFile { get; set; }
        /// <summary>
        /// The three list properties are publicly settable, but both GetSerialization overloads
        /// read Count on each, so none may be set to null.
        /// </summary>
        public TimedInfoList TimedInfo { get; set; }
        public OperationTotalsInfoList OperationTotalsInfo { get; set; }
        public OperationAverageInfoList OperationAverages { get; set; }

        public ConfiguratorPerformanceData()
        {
            this.AllowWriteToFile = false;
            this.OperationTotalsInfo = new OperationTotalsInfoList();
            this.TimedInfo = new TimedInfoList();
            this.OperationAverages = new OperationAverageInfoList();
        }

        /// <summary>
        /// Writes the encrypted file to the given path if writing to file is allowed.
        /// </summary>
        public void WriteFile(string Path)
        {
            // When writing is not allowed the method returns without touching Path, so an existing
            // file there is left unchanged.
            if (this.AllowWriteToFile)
            {
                string xml = this.GetSerialization();

                Encryption encryption = new Encryption();
                byte[] encryptedBytes = encryption.Encrypt(xml);

                BinaryWriter binWriter = new BinaryWriter(File.Open(Path, FileMode.Create));
                binWriter.Write(encryptedBytes);
                binWriter.Close();

                // The same write sequence as UserInfoList.WriteFile: serialize, encrypt, overwrite
                // the file, then apply its security settings after closing it.
                SharedFunctions.SetFileSecurity(Path);
            }
        }

        /// <summary>
        /// Reads the encrypted file at the given path and decrypts it before loading.
        /// </summary>
        /// <param name="Path"></param>
        public void LoadFromFile(string Path)
        {
            // As in UserInfoList.LoadFromFile, a missing file leaves the current data unchanged;
            // unlike WriteFile, AllowWriteToFile is not checked here.
            if (File.Exists(Path))
            {
                BinaryReader binReader = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));
                byte[] encrypted = binReader.ReadBytes((int)binReader.BaseStream.Length);
                binReader.Close();

                Encryption encryption = new Encryption();
                byte[] decrypted = encryption.Decrypt(encrypted);

                this.LoadSerialization(Encoding.UTF8.GetString(decrypted));
            }
        }

        /// <summary>
        /// Gets the XML serialized information in a string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            XmlWriterSettings oSettings = new XmlWriterSettings();
            oSettings.Indent = true;
            oSettings.OmitXmlDeclaration = true;
            oSettings.ConformanceLevel = ConformanceLevel.Auto;

            StringBuilder sb = new StringBuilder();
            XmlWriter oXW = XmlWriter.Create(sb, oSettings);
            oXW.WriteStartElement("ConfiguratorPerformanceData");

            // Empty lists are skipped, so loading into a new object leaves them as the empty lists
            // the constructor created.
            if (this.TimedInfo.Count > 0)
            {
                // The wrapper for TimedInfo is named TimedInfoList rather than after the property;
                // LoadSerialization looks it up by that same name.
                oXW.WriteStartElement("TimedInfoList");
                this.TimedInfo.GetSerialization(oXW);
                oXW.WriteEndElement();
            }

            if (this.OperationTotalsInfo.Count > 0)
            {
                oXW.WriteStartElement("OperationTotalsInfo");
                this.OperationTotalsInfo.GetSerialization(oXW);
                oXW.WriteEndElement();
            }

            if (this.OperationAverages.Count > 0)
            {
                oXW.WriteStartElement("OperationAverages");
                this.OperationAverages.GetSerialization(oXW);
                oXW.WriteEndElement();
            }

            oXW.WriteEndElement();

            // we're done with the object, go ahead and flush it
            oXW.Flush();
            // and close it
            oXW.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Gets the serialization from the object.
        /// </summary>
        /// <param name="oWriter">XmlWriter.</param>
        public void GetSerialization(XmlWriter oWriter)
        {
            // Duplicates the string-returning overload's element structure on a caller-owned
            // writer; the two must be changed together to keep a single format.
            oWriter.WriteStartElement("ConfiguratorPerformanceData");

            if (this.TimedInfo.Count > 0)
            {
                oWriter.WriteStartElement("TimedInfoList");
                this.TimedInfo.GetSerialization(oWriter);
                oWriter.WriteEndElement();
            }

            if (this.OperationTotalsInfo.Count > 0)
            {
                oWriter.WriteStartElement("OperationTotalsInfo");
                this.OperationTotalsInfo.GetSerialization(oWriter);
                oWriter.WriteEndElement();
            }

            if (this.OperationAverages.Count > 0)
            {
                oWriter.WriteStartElement("OperationAverages");
                this.OperationAverages.GetSerialization(oWriter);
                oWriter.WriteEndElement();
            }

            oWriter.WriteEndElement();
        }

        /// <summary>
        /// Loads the serialization of the object.
        /// </summary>
        /// <param name="serialization">Serialization string.</param>
        public void LoadSerialization(string serialization)
        {
            // load the xml
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(serialization);
            // go ahead and load from the node
            this.LoadSerialization(xmlDoc.DocumentElement);
        }

        /// <summary>
        /// Loads the serialization of the object.
        /// </summary>
        /// <param name="node">The node that represents the object.</param>
        public void LoadSerialization(XmlNode node)
        {
            // TimedInfo and OperationAverages receive the wrapper's inner markup as a string,
            // while OperationTotalsInfo receives the wrapper node itself. Each list's loader is
            // matched to the form it is given here, so changing a wrapper means checking that
            // list's loader too.
            XmlNode foundValue = node.SelectSingleNode("TimedInfoList");
            if (foundValue != null)
                this.TimedInfo.LoadSerialization(foundValue.InnerXml);

            foundValue = node.SelectSingleNode("OperationTotalsInfo");
            if (foundValue != null)
                this.OperationTotalsInfo.LoadSerialization(foundValue);

            foundValue = node.SelectSingleNode("OperationAverages");
            if (foundValue != null)
                this.OperationAverages.LoadSerialization(foundValue.InnerXml);
        }
    }

    /// <summary>
    /// Carries the identifying details of a performance data file. GetSerialization writes them
    /// under a root element named PerformanceData rather than after this class.
    /// </summary>
    public class PerformanceDataCheck
    {
        private Guid m_gInstallGuid;
        private Guid m_gParadigmGuid;
        private string m_sParadigmName;
        private Guid m_gUserID;
        private DateTime m_dtFileDate;
        /// <summary>
        /// PerformanceDataFileType.None is the unset value: the constructor assigns it and
        /// GetSerialization omits it.
        /// </summary>
        private PerformanceDataFileType m_eFileType;

        public Guid InstallGuid
        {
            get { return m_gInstallGuid; }
            set { m_gInstallGuid = value; }
        }

        public Guid ParadigmGuid
        {
            get { return m_gParadigmGuid; }
            set { m_gParadigmGuid = value; }
        }

        public string ParadigmName
        {
            get { return m_sParadigmName; }
            set { m_sParadigmName = value; }
        }

        public DateTime FileDate
        {
            get { return m_dtFileDate; }
            set { m_dtFileDate = value; }
        }

        public Guid UserID
        {
            get { return m_gUserID; }
            set { m_gUserID = value; }
        }

        public PerformanceDataFileType FileType
        {
            get { return m_eFileType; }
            set { m_eFileType = value; }
        }

        /// <summary>
        /// Default constructor; initializes class members
        /// </summary>
        public PerformanceDataCheck()
        {
            InstallGuid = Guid.Empty;
            ParadigmGuid = Guid.Empty;
            ParadigmName = string.Empty;
            UserID = Guid.Empty;
            // DateTime.MinValue means no date; GetSerialization skips it, so the FileDate element
            // appears only once a real date is set.
            FileDate = DateTime.MinValue;
            FileType = PerformanceDataFileType.None;
        }

        /// <summary>
        /// Gets the XML serialized information in a string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            XmlWriterSettings oSettings = new XmlWriterSettings();
            oSettings.Indent = true;
            oSettings.OmitXmlDeclaration = true;
            oSettings.ConformanceLevel = ConformanceLevel.Auto;
            StringBuilder sb = new StringBuilder();
            XmlWriter oXW = XmlWriter.Create(sb, oSettings);
            // The root is named PerformanceData; LoadSerialization does not check the root name,
            // so it reads any element that has these children.
            oXW.WriteStartElement("PerformanceData");
           
            if (this.InstallGuid != Guid.Empty)
            {
                oXW.WriteStartElement("InstallGuid");
                oXW.WriteString(this.InstallGuid.ToString());
                oXW.WriteEndElement();
            }

            if (this.ParadigmGuid != Guid.Empty)
            {
                oXW.WriteStartElement("ParadigmGuid");
                oXW.WriteString(this.ParadigmGuid.ToString());
                oXW.WriteEndElement();
            }

            if (this.ParadigmName != string.Empty)
            {
                oXW.WriteStartElement("ParadigmName");
                oXW.WriteString(this.ParadigmName);
                oXW.WriteEndElement();
            }

            if (this.UserID != Guid.Empty)
            {
                oXW.WriteStartElement("UserID");
                oXW.WriteString(this.UserID.ToString());
                oXW.WriteEndElement();
            }
            if (this.FileDate != DateTime.MinValue)
            {
                oXW.WriteStartElement("FileDate");
                // The invariant culture gives the fixed pattern MM/dd/yyyy HH:mm:ss, which
                // Convert.ToDateTime in LoadSerialization parses with the same culture; sub-second
                // parts and DateTimeKind are not part of that text.
                oXW.WriteString(this.FileDate.ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            if (this.FileType != PerformanceDataFileType.None)
            {
                oXW.WriteStartElement("FileType");
                // The enum is stored as its integer value, for example 3 rather than a member
                // name, so renaming members keeps old files readable while renumbering them does
                // not.
                oXW.WriteString(((int)this.FileType).ToString(CultureInfo.InvariantCulture));
                oXW.WriteEndElement();
            }
            oXW.WriteEndElement();

            // we're done with the object, go ahead and flush it
            oXW.Flush();
            // and close it
            oXW.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Loads the serialization of the object.
        /// </summary>
        /// <param name="serialization">Serialization string.</param>
        public void LoadSerialization(string serialization)
        {
            // load the xml
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(serialization);
           
            // go ahead and load from the node
            LoadSerialization(xmlDoc.DocumentElement);
        }

        /// <summary>
        /// Loads the serialization of the object.
        /// </summary>
        /// <param name="node">The node that represents the object.</param>
        public void LoadSerialization(XmlNode node)
        {
            // find all the simple values
            XmlNode foundValue = node.SelectSingleNode("InstallGuid");
            if (foundValue != null)
                InstallGuid = new Guid(foundValue.InnerText);

            foundValue = node.SelectSingleNode("ParadigmGuid");
            if (foundValue != null)
                ParadigmGuid = new Guid(foundValue.InnerText);

            foundValue = node.SelectSingleNode("ParadigmName");
            if (foundValue != null)
                ParadigmName = foundValue.InnerText;

            foundValue = node.SelectSingleNode("UserID");
            if (foundValue != null)
                UserID = new Guid(foundValue.InnerText);

            foundValue = node.SelectSingleNode("FileDate");
            // Must use the same invariant culture as the writer, or month and day could be read in
            // a different order.
            if (foundValue != null)
                FileDate = Convert.ToDateTime(foundValue.InnerText, CultureInfo.InvariantCulture);

            foundValue = node.SelectSingleNode("FileType");
            // The integer is cast straight to the enum, and the cast accepts any integer,
            // including ones that match no defined member.
            if (foundValue != null)
                FileType = (PerformanceDataFileType)Convert.ToInt32(foundValue.InnerText, CultureInfo.InvariantCulture);
        }
    }
}
