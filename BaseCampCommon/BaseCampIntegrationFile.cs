using System;
using System.IO;
using System.Xml;
using System.Text;

namespace BaseCampCommon
{
    /// <summary>
    /// Holds data for the basecamp files required.
    /// </summary>
    public class BaseCampIntegrationFile
    {
        /// <summary>
        /// A required file with its version and optional contents, carried as base64 in the XML.
        /// </summary>
        private string m_sFileName;
        private int m_iFileVersion;
        private byte[] m_oFileData;

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.m_sFileName;
            }

            set
            {
                this.m_sFileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        public int FileVersion
        {
            get
            {
                return this.m_iFileVersion;
            }

            set
            {
                this.m_iFileVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the file data.
        /// </summary>
        public byte[] FileData
        {
            get
            {
                return this.m_oFileData;
            }

            set
            {
                this.m_oFileData = value;
            }
        }

        /// <summary>
        /// Creates a copy of the file.
        /// </summary>
        /// <returns></returns>
        public BaseCampIntegrationFile Clone()
        {
            // FileData is shared, not copied, so changing the bytes of one object changes them in
            // its clone too.
            return new BaseCampIntegrationFile() { FileName = this.FileName, FileVersion = this.FileVersion, FileData = this.FileData };
        }

        /// <summary>
        /// To string used for display.
        /// </summary>
        /// <returns>ToString, i.e. the file name. </returns>
        public override string ToString()
        {
            return this.m_sFileName;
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
            writer.WriteStartElement("BaseCampIntegrationFile");
            writer.WriteStartElement("FileName");
            writer.WriteString(this.FileName);
            writer.WriteEndElement();

            writer.WriteStartElement("FileVersion");
            writer.WriteString(this.FileVersion.ToString());
            writer.WriteEndElement();

            // A null FileData writes no element, and loading then leaves FileData unchanged rather
            // than setting it to null.
            if (this.FileData != null)
            {
                writer.WriteStartElement("FileData");
                // Base64 makes the data grow by a third, for example 3 bytes become 4 characters.
                writer.WriteBase64(this.FileData, 0, this.FileData.GetLength(0));
                writer.WriteEndElement();
            }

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
            xn = node.SelectSingleNode("FileName");

            if (xn != null)
            {
                this.FileName = xn.InnerText;
            }

            xn = node.SelectSingleNode("FileVersion");

            if (xn != null)
            {
                this.FileVersion = Convert.ToInt32(xn.InnerText);
            }

            xn = node.SelectSingleNode("FileData");

            if (xn != null)
            {
                // FromBase64String throws on text that is not valid base64.
                this.FileData = Convert.FromBase64String(xn.InnerText);
            }
        }
    }
}
