using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Globalization;
using System.Linq;

#pragma warning disable 0612

namespace BaseCampCommon
{
    /// <summary>
    /// Class that holds the integration settings.
    /// </summary>
    public class BaseCampIntegrationSettings
    {
        /// <summary>
        /// File name of the encrypted integration settings.
        /// </summary>
        public const string CONFIG_FILE = "Integration.config.enc";


        private int m_iRunInterval;
        private string m_dCustomSettingsXml;
        private int m_iRetryInterval;
        private DateTime m_dtIgnoreDate;

        /// <summary>
        /// Gets or sets the integration framework run interval.
        /// </summary>
        public int RunInterval
        {
            get
            {
                return m_iRunInterval;
            }

            set
            {
                m_iRunInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom settings XML element.
        /// </summary>
        public string CustomSettingsXml
        {
            get
            {
                return this.m_dCustomSettingsXml;
            }

            set
            {
                this.m_dCustomSettingsXml = value;
            }
        }

        /// <summary>
        /// Gets or sets the retry time.
        /// </summary>
        public int RetryInterval
        {
            get
            {
                return this.m_iRetryInterval;
            }

            set
            {
                this.m_iRetryInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the ignore date.
        /// </summary>
        public DateTime IgnoreDate
        {
            get
            {
                return this.m_dtIgnoreDate;
            }

            set
            {
                this.m_dtIgnoreDate = value;
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BaseCampIntegrationSettings()
        {
            // The 10800000 is in milliseconds, which makes 3 hours.
            this.m_iRunInterval = 10800000;
            this.m_dCustomSettingsXml = string.Empty;
            // Units for the retry interval are not set here; only the default 24 is given.
            this.m_iRetryInterval = 24;
            // Default ignore date is the start of today minus one month, for example the 15 March
            // gives the 15 February.
            this.m_dtIgnoreDate = DateTime.Now.Date.AddMonths(-1);
        }

        /// <summary>
        /// Writes the integration settings out.
        /// </summary>
        /// <param name="Path">File path.</param>
        public void WriteConfig(string Path)
        {
            string sData = this.GetSerialization();

            // encrypt
            Encryption oEncryption = new Encryption();
            byte[] baEncryptedBytes = oEncryption.Encrypt(sData);

            BinaryWriter bwData = new BinaryWriter(File.Open(Path, FileMode.Create));

            bwData.Write(baEncryptedBytes);
            bwData.Close();

            SharedFunctions.SetFileSecurity(Path);
        }

        /// <summary>
        /// Loads the settings from the data file.
        /// </summary>
        /// <param name="Path">File path.</param>
        public void LoadFromConfig(string Path)
        {
            if (File.Exists(Path))
            {
                BinaryReader brRDR = new BinaryReader(File.Open(Path, FileMode.Open));

                byte[] Data = brRDR.ReadBytes((int)brRDR.BaseStream.Length);

                brRDR.Close();

                Encryption oEncryption = new Encryption();
                byte[] baDecryptedBytes = oEncryption.Decrypt(Data);

                this.LoadSerialization(Encoding.UTF8.GetString(baDecryptedBytes));
            }
        }

        /// <summary>
        /// Gets the serialiation of the object
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            XmlWriterSettings Settings = null;
            StringBuilder sbXML = null;
            XmlWriter writer = null;

            Settings = new XmlWriterSettings();
            Settings.Indent = true;
            Settings.OmitXmlDeclaration = true;
            Settings.ConformanceLevel = ConformanceLevel.Auto;

            sbXML = new StringBuilder(string.Empty);
            writer = XmlWriter.Create(sbXML, Settings);

            // Write the element body 
            writer.WriteStartElement("BaseCampIntegrationSettings");
            
            writer.WriteStartElement("RunInterval");
            writer.WriteString(this.RunInterval.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("IgnoreDate");
            // IgnoreDate is stored as date only in the fixed form MMddyyyy, for example 03152024,
            // so the time of day is lost; LoadSerialization must parse the same format.
            writer.WriteString(this.IgnoreDate.ToString("MMddyyyy", CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("RetryInterval");
            writer.WriteString(this.RetryInterval.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("CustomSettings");
            // The custom settings are written raw, so they must be well-formed XML fragments or
            // the whole file becomes unreadable.
            writer.WriteRaw(this.CustomSettingsXml);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            writer.Close();

            return sbXML.ToString();
        }

        /// <summary>
        /// Loads the serialization into the object.
        /// </summary>
        /// <param name="serialization">The XML serialization</param>
        public void LoadSerialization(string serialization)
        {
            XmlDocument oDoc = new XmlDocument();

            oDoc.LoadXml(serialization);

            this.LoadSerialization(oDoc.DocumentElement);
        }

        /// <summary>
        /// Loads the xml data into the class.
        /// </summary>
        /// <param name="node">The serialized xml data.</param>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode xn;
            xn = node.SelectSingleNode("RunInterval");

            if (xn != null)
            {
                this.RunInterval = Convert.ToInt32(xn.InnerText);
            }

            xn = node.SelectSingleNode("IgnoreDate");

            if (xn != null)
            {
                // ParseExact throws if the text is not exactly eight digits in MMddyyyy form.
                this.IgnoreDate = DateTime.ParseExact(xn.InnerText, "MMddyyyy", CultureInfo.InvariantCulture);
            }

            // A stored 1 January 1900 is treated as a reset marker and is replaced by one month
            // before today. This check also runs when no IgnoreDate element was present.
            if (this.IgnoreDate == new DateTime(1900, 1, 1))
            {
                // we hid the ignore date, this is the reset date.
                // should be 1 month prior.
                this.IgnoreDate = DateTime.Now.Date.AddMonths(-1);
            }

            xn = node.SelectSingleNode("RetryInterval");

            if (xn != null)
            {
                this.RetryInterval = Convert.ToInt32(xn.InnerText);
            }

            xn = node.SelectSingleNode("CustomSettings");

            if (xn != null)
            {
                // InnerXml keeps the markup of the children, matching the raw write in
                // GetSerialization.
                this.CustomSettingsXml = xn.InnerXml;
            }
        }
    }
}
