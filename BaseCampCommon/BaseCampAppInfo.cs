/*
 * Holds client-side application state (several timestamps, the last screen size and three flags)
 * and saves it to a file as encrypted XML. WriteConfig turns the state into XML with
 * GetSerialization, encrypts that text, writes the bytes and then calls
 * SharedFunctions.SetFileSecurity on the path. LoadFromConfig does the reverse: it reads the
 * bytes, decrypts them, decodes them as UTF-8 and passes the text to LoadSerialization(string),
 * which hands the root element to LoadSerialization(XmlNode). The element names written and read
 * must match, and any element missing from the file leaves that property at its current value.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Linq;
using System.Globalization;

namespace BaseCampCommon
{
    /// <summary>
    /// Class that holds the needed application info
    /// </summary>
    public class BaseCampAppInfo
    {
        private DateTime m_dtLastFENMEROConnection;
        private DateTime m_dtLastLowVersionQuestion;
        private bool m_bEnableMessages;
        private DateTime m_dtLastPerformanceSend;
        private DateTime m_dtLastAutoFind;
        private DateTime m_dtLastAutoload;
        private int m_iScreenResWidth;
        private int m_iScreenResHeight;
        private bool m_bFenevisionExists;
        private bool m_bEdgenetExists;

        /// <summary>
        /// Last time a FENMERO connection was attempted.
        /// </summary>
        public DateTime LastFENMEROConnection
        {
            get
            {
                return this.m_dtLastFENMEROConnection;
            }

            set
            {
                this.m_dtLastFENMEROConnection = value;
            }
        }

        /// <summary>
        /// Last time the client was asked about having a low version.
        /// </summary>
        public DateTime LastLowVersionQuestion
        {
            get
            {
                return this.m_dtLastLowVersionQuestion;
            }

            set
            {
                this.m_dtLastLowVersionQuestion = value;
            }
        }

        /// <summary>
        /// Enable messages.
        /// </summary>
        public bool EnableMessages
        {
            get
            {
                return this.m_bEnableMessages;
            }

            set
            {
                this.m_bEnableMessages = value;
            }
        }

        /// <summary>
        /// Last time the client attempted to send performance data.
        /// </summary>
        public DateTime LastPerformanceDataSend
        {
            get
            {
                return this.m_dtLastPerformanceSend;
            }

            set
            {
                this.m_dtLastPerformanceSend = value;
            }
        }

        /// <summary>
        /// The last time the ClientService.exe exe attempted to detect changes to client, users db.
        /// </summary>
        public DateTime LastAutoFind
        {
            get
            {
                return this.m_dtLastAutoFind;
            }

            set
            {
                this.m_dtLastAutoFind = value;
            }
        }

        /// <summary>
        /// The last time the Autoloader install method ran - so when more than a day passed, it runs again.
        /// </summary>
        public DateTime LastAutoload
        {
            get
            {
                return this.m_dtLastAutoload;
            }

            set
            {
                this.m_dtLastAutoload = value;
            }
        }

        /// <summary>
        /// The last screen resolution width, 0 if it has never been recorded.
        /// </summary>
        public int ScreenResWidth
        {
            get
            {
                return this.m_iScreenResWidth;
            }

            set
            {
                this.m_iScreenResWidth = value;
            }
        }

        /// <summary>
        /// The last screen resolution height, 0 if it has never been recorded.
        /// </summary>
        public int ScreenResHeight
        {
            get
            {
                return this.m_iScreenResHeight;
            }

            set
            {
                this.m_iScreenResHeight = value;
            }
        }

        /// <summary>
        /// Does fenevision exist?
        /// </summary>
        public bool FenevisionExists
        {
            get
            {
                return this.m_bFenevisionExists;
            }

            set
            {
                this.m_bFenevisionExists = value;
            }
        }

        /// <summary>
        /// Does edgenet exist?
        /// </summary>
        public bool EdgenetExists
        {
            get
            {
                return this.m_bEdgenetExists;
            }

            set
            {
                this.m_bEdgenetExists = value;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public BaseCampAppInfo()
        {
            // The connection and low-version timestamps start at the current time, while the
            // performance, auto-find and autoload timestamps start at DateTime.MinValue. These
            // defaults remain after loading a file that lacks the matching elements.
            this.LastFENMEROConnection = DateTime.Now;
            this.LastLowVersionQuestion = DateTime.Now;
            this.EnableMessages = false;
            this.LastPerformanceDataSend = DateTime.MinValue;
            this.m_dtLastAutoFind = DateTime.MinValue;
            this.m_dtLastAutoload = DateTime.MinValue;
            this.m_iScreenResWidth = 0;
            this.m_iScreenResHeight = 0;
            this.FenevisionExists = false;
            this.EdgenetExists = false;
        }

        /// <summary>
        /// Writes the configuration out.
        /// </summary>
        /// <param name="Path">File path.</param>
        public void WriteConfig(string Path)
        {
            // The whole XML string is the plaintext. The file is opened only after serialization
            // and encryption return, so an exception in either leaves any existing file unchanged.
            string sData = this.GetSerialization();

            // encrypt
            Encryption oEncryption = new Encryption();
            byte[] baEncryptedBytes = oEncryption.Encrypt(sData);

            // FileMode.Create truncates an existing file. A shorter payload therefore leaves none
            // of the old file's trailing bytes behind.
            BinaryWriter bwData = new BinaryWriter(File.Open(Path, FileMode.Create));

            // Write(byte[]) writes the raw bytes with no length prefix, so the file length equals
            // the ciphertext length. LoadFromConfig depends on this because it reads the whole
            // stream as ciphertext.
            bwData.Write(baEncryptedBytes);
            bwData.Close();

            // This call happens after Close, so it applies to the finished file.
            SharedFunctions.SetFileSecurity(Path);
        }

        /// <summary>
        /// Loads the configuation from the data file.
        /// </summary>
        /// <param name="Path">File path.</param>
        public void LoadFromConfig(string Path)
        {
            // A missing file is not an error: the method returns and the object keeps its current
            // values.
            if (File.Exists(Path))
            {
                BinaryReader brRDR = new BinaryReader(File.Open(Path, FileMode.Open));
                // Reads the entire file in one call. The cast to int assumes the file is under 2
                // GB.
                byte[] Data = brRDR.ReadBytes((int)brRDR.BaseStream.Length);
                brRDR.Close();

                // ReadBytes returns an empty array for a zero-length file, so an empty file is
                // handled like a missing one and no decryption is attempted.
                if (Data != null && Data.Length > 0)
                {
                    // not empty file, process the config.
                    Encryption oEncryption = new Encryption();
                    byte[] baDecryptedBytes = oEncryption.Decrypt(Data);

                    // Text that is not well-formed XML makes LoadXml throw an XmlException. That
                    // exception reaches the caller, and no property has been changed at that
                    // point.
                    this.LoadSerialization(Encoding.UTF8.GetString(baDecryptedBytes));
                }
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

            // Indent makes the output readable, and OmitXmlDeclaration makes the result a bare
            // element rather than a full document.
            Settings = new XmlWriterSettings();
            Settings.Indent = true;
            Settings.OmitXmlDeclaration = true;
            Settings.ConformanceLevel = ConformanceLevel.Auto;

            // Writing to a StringBuilder produces an in-memory string. Encryption happens later,
            // in WriteConfig.
            sbXML = new StringBuilder(string.Empty);
            writer = XmlWriter.Create(sbXML, Settings);

            // Write the element body 
            writer.WriteStartElement("ClientConfig");

            // The reader finds each child of the root by name, so the order of the elements
            // written here does not matter when loading.
            writer.WriteStartElement("LastFENMEROConnection");
            // The invariant-culture ToString uses the pattern MM/dd/yyyy HH:mm:ss. Fractions of a
            // second and the DateTime Kind are lost, so a timestamp round-trips only to the whole
            // second.
            writer.WriteString(this.LastFENMEROConnection.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("LastLowVersionQuestion");
            writer.WriteString(this.LastLowVersionQuestion.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("EnableMessages");
            // bool.ToString writes "True" or "False". Convert.ToBoolean and bool.Parse on the read
            // side both accept these, ignoring case.
            writer.WriteString(this.EnableMessages.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("LastPerformanceDataSend");
            // DateTime.MinValue is written as 01/01/0001 00:00:00 and parses back to exactly
            // MinValue, so an "unset" value survives the round trip.
            writer.WriteString(this.LastPerformanceDataSend.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("LastAutoFind");
            writer.WriteString(this.LastAutoFind.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("LastAutoload");
            writer.WriteString(this.LastAutoload.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("ScreenResWidth");
            // ToString here and Convert.ToInt32 on the read side both use the current culture. A
            // width of 0 is written as "0" and read back as 0.
            writer.WriteString(this.ScreenResWidth.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ScreenResHeight");
            writer.WriteString(this.ScreenResHeight.ToString());
            writer.WriteEndElement();

            // EdgenetExists is written before FenevisionExists, the reverse of the property order.
            // This is harmless because loading is by element name.
            writer.WriteStartElement("EdgenetExists");
            writer.WriteString(this.EdgenetExists.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("FenevisionExists");
            writer.WriteString(this.FenevisionExists.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();

            // Flush and Close push all buffered output into the StringBuilder before it is read.
            // Without them the closing tags could be missing.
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
            // The whole string must be one well-formed element, as GetSerialization produces. Its
            // root, whatever its name, becomes the node that is read.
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
            // A bare element name in SelectSingleNode is an XPath relative to node, so it matches
            // only direct children and the first match wins if a name appears twice. Text that
            // cannot be parsed throws partway through, after earlier properties in this method
            // have already been overwritten.
            XmlNode xn;
            xn = node.SelectSingleNode("LastFENMEROConnection");

            if (xn != null)
            {
                // The invariant culture here matches the format GetSerialization wrote, so the
                // value reads back regardless of the machine's regional settings.
                this.LastFENMEROConnection = Convert.ToDateTime(xn.InnerText, CultureInfo.InvariantCulture);
            }

            xn = node.SelectSingleNode("LastLowVersionQuestion");

            if (xn != null)
            {
                this.LastLowVersionQuestion = Convert.ToDateTime(xn.InnerText, CultureInfo.InvariantCulture);
            }

            xn = node.SelectSingleNode("EnableMessages");

            if (xn != null)
            {
                this.EnableMessages = Convert.ToBoolean(xn.InnerText);
            }

            xn = node.SelectSingleNode("LastPerformanceDataSend");

            if (xn != null)
            {
                this.LastPerformanceDataSend = Convert.ToDateTime(xn.InnerText, CultureInfo.InvariantCulture);
            }

            xn = node.SelectSingleNode("LastAutoFind");

            if (xn != null)
            {
                this.LastAutoFind = Convert.ToDateTime(xn.InnerText, CultureInfo.InvariantCulture);
            }

            xn = node.SelectSingleNode("LastAutoload");

            if (xn != null)
            {
                this.LastAutoload = Convert.ToDateTime(xn.InnerText, CultureInfo.InvariantCulture);
            }

            xn = node.SelectSingleNode("ScreenResWidth");

            if (xn != null)
            {
                // An empty element has InnerText "", which makes Convert.ToInt32 throw a
                // FormatException instead of yielding 0.
                this.ScreenResWidth = Convert.ToInt32(xn.InnerText);
            }

            xn = node.SelectSingleNode("ScreenResHeight");

            if (xn != null)
            {
                this.ScreenResHeight = Convert.ToInt32(xn.InnerText);
            }

            xn = node.SelectSingleNode("EdgenetExists");

            if (xn != null)
            {
                // The two existence flags use bool.Parse while EnableMessages uses
                // Convert.ToBoolean. For the "True" and "False" text written by GetSerialization,
                // both give the same result.
                this.EdgenetExists = bool.Parse(xn.InnerText);
            }

            xn = node.SelectSingleNode("FenevisionExists");

            if (xn != null)
            {
                // Nothing in this method resets a property. Values not found in the XML keep
                // whatever they held before the call.
                this.FenevisionExists = bool.Parse(xn.InnerText);
            }
        }
    }
}
