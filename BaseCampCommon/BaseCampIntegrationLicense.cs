using System;
using System.IO;
using System.Xml;
using System.Text;

namespace BaseCampCommon
{
    /// <summary>
    /// Data for the integration license. This figures out which integration needs to run.
    /// </summary>
    public class BaseCampIntegrationLicense
    {
        /// <summary>
        /// File name of the encrypted licence, read and written through LoadFromConfig and
        /// WriteConfig.
        /// </summary>
        public const string CONFIG_FILE = "IntegrationLicx.config.enc";
        private bool m_bLicensed;
        private string m_sIntegrationName;
        private string m_sIntegrationAssembly;
        private string m_sIntegrationClass;
        private int m_iLicensedUsers;
        private BaseCampIntegrationSettings m_oSettings;

        /// <summary>
        /// Is this licensed.
        /// </summary>
        public bool Licensed
        {
            get
            {
                return m_bLicensed;
            }

            set
            {
                m_bLicensed = value;
            }
        }

        /// <summary>
        /// Gets or sets the integration name
        /// </summary>
        public string IntegrationName
        {
            get
            {
                return m_sIntegrationName;
            }

            set
            {
                m_sIntegrationName = value;
            }
        }

        /// <summary>
        /// Gets or sets the integration assembly
        /// </summary>
        public string IntegrationAssembly
        {
            get
            {
                return m_sIntegrationAssembly;
            }

            set
            {
                m_sIntegrationAssembly = value;
            }
        }

        /// <summary>
        /// Gets or sets the integration class
        /// </summary>
        public string IntegrationClass
        {
            get
            {
                return m_sIntegrationClass;
            }

            set
            {
                m_sIntegrationClass = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of licensed users
        /// </summary>
        public int LicensedUsers
        {
            get
            {
                return m_iLicensedUsers;
            }

            set
            {
                m_iLicensedUsers = value;
            }
        }

        /// <summary>
        /// Default Contructor
        /// </summary>
        public BaseCampIntegrationLicense()
        {
            this.m_bLicensed = false;
            this.m_sIntegrationName = string.Empty;
            this.m_sIntegrationAssembly = string.Empty;
            this.m_sIntegrationClass = string.Empty;
            this.m_iLicensedUsers = 0;
            // Settings are created here but are not part of Clone, Equals or the serialization.
            this.m_oSettings = new BaseCampIntegrationSettings();
        }

        /// <summary>
        /// Creates a copy of the license.
        /// </summary>
        /// <returns></returns>
        public BaseCampIntegrationLicense Clone()
        {
            // Licensed is copied, but the settings object is not; the clone gets fresh default
            // settings.
            return new BaseCampIntegrationLicense() { Licensed = this.Licensed, IntegrationName = this.IntegrationName, IntegrationAssembly = this.IntegrationAssembly, IntegrationClass = this.IntegrationClass, LicensedUsers = this.LicensedUsers };
        }

        /// <summary>
        /// To string used for display.
        /// </summary>
        /// <returns>ToString, i.e. the integration name. </returns>
        public override string ToString()
        {
            return this.m_sIntegrationName;
        }

        /// <summary>
        /// Equals, used for comparing 2 objects.
        /// </summary>
        /// <param name="Licx">An inteagration license</param>
        /// <returns></returns>
        public bool Equals(BaseCampIntegrationLicense Licx)
        {
            if (Licx == null)
            {
                return false;
            }

            // Licensed is left out, so a licensed and an unlicensed copy with the same name,
            // assembly, class and user count compare equal.
            return this.m_sIntegrationName == Licx.m_sIntegrationName
                && this.m_sIntegrationAssembly == Licx.m_sIntegrationAssembly
                && this.m_sIntegrationClass == Licx.m_sIntegrationClass
                && this.m_iLicensedUsers == Licx.m_iLicensedUsers;
        }

        /// <summary>
        /// Writes the license out
        /// </summary>
        /// <param name="Path"></param>
        public void WriteConfig(string Path)
        {
            string sData = this.GetSerialization();

            // encrypt
            Encryption oEncryption = new Encryption();
            byte[] baEncryptedBytes = oEncryption.Encrypt(sData);
            
            // FileMode.Create truncates an existing file, so a failed write can leave a partial or
            // empty licence behind.
            BinaryWriter bwData = new BinaryWriter(File.Open(Path, FileMode.Create));

            bwData.Write(baEncryptedBytes);
            bwData.Close();

            // Access rights are set only after the writer is closed, so the file exists briefly
            // with default rights.
            SharedFunctions.SetFileSecurity(Path);
        }

        /// <summary>
        /// Loads the license from the data file.
        /// </summary>
        /// <param name="Path">File path.</param>
        public void LoadFromConfig(string Path)
        {
            // Licensed only means that the file exists; a file that fails to decrypt or parse
            // throws from this method after Licensed is already true.
            this.m_bLicensed = File.Exists(Path);

            if (this.m_bLicensed)
            {
                BinaryReader brRDR = new BinaryReader(File.Open(Path, FileMode.Open));

                // The cast to int limits the file to 2 GB; larger files would overflow the length.
                byte[] Data = brRDR.ReadBytes((int)brRDR.BaseStream.Length);

                brRDR.Close();

                Encryption oEncryption = new Encryption();
                byte[] baDecryptedBytes = oEncryption.Decrypt(Data);

                // Encrypt takes a string and Decrypt returns bytes, which are read back as UTF-8;
                // both sides must agree on that encoding.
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
            writer.WriteStartElement("BaseCampIntegrationLicense");
            writer.WriteStartElement("IntegrationName");
            writer.WriteString(this.IntegrationName);
            writer.WriteEndElement();

            writer.WriteStartElement("IntegrationAssembly");
            writer.WriteString(this.IntegrationAssembly);
            writer.WriteEndElement();

            writer.WriteStartElement("IntegrationClass");
            writer.WriteString(this.IntegrationClass);
            writer.WriteEndElement();

            // Licensed is not written; on load it comes only from whether the file exists.
            writer.WriteStartElement("LicensedUsers");
            writer.WriteString(this.LicensedUsers.ToString());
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
            // Missing elements leave the current values unchanged, so loading an older file keeps
            // the defaults for any field it lacks.
            XmlNode xn;
            xn = node.SelectSingleNode("IntegrationName");

            if (xn != null)
            {
                this.IntegrationName = xn.InnerText;
            }

            xn = node.SelectSingleNode("IntegrationAssembly");

            if (xn != null)
            {
                this.IntegrationAssembly = xn.InnerText;
            }

            xn = node.SelectSingleNode("IntegrationClass");

            if (xn != null)
            {
                this.IntegrationClass = xn.InnerText;
            }

            xn = node.SelectSingleNode("LicensedUsers");

            if (xn != null)
            {
                // Convert.ToInt32 throws on non-numeric text, and an empty element throws as well.
                this.LicensedUsers = Convert.ToInt32(xn.InnerText);
            }
        }
    }
}
