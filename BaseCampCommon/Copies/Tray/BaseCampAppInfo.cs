/*
 * Keeps a client's saved settings (several timestamps, a message switch, a screen size and two
 * existence flags) and stores them on disk as an encrypted XML document. WriteConfig turns the
 * properties into XML with GetSerialization, encrypts that string, writes the bytes and then
 * applies SharedFunctions.SetFileSecurity to the file. LoadFromConfig reverses this: it reads
 * every byte, decrypts them, decodes the result as UTF-8 and hands the text to LoadSerialization.
 * LoadSerialization parses the text and copies each element it finds onto the matching property.
 * Elements that are absent leave whatever the constructor or an earlier load set.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Security.Principal;
using System.Security.AccessControl;

namespace BaseCampCommon
{
    /// <summary>
    /// Every property is a plain get and set over its own field with no checks, and only the XML
    /// methods below add behaviour.
    /// </summary>
    public class BaseCampAppInfo
    {
        private DateTime m_dtLastFENMEROConnection;
        public DateTime LastFENMEROConnection
        {
            get
            {
                return m_dtLastFENMEROConnection;
            }
            set
            {
                m_dtLastFENMEROConnection = value;
            }
        }

        private DateTime m_dtLastLowVersionQuestion;
        public DateTime LastLowVersionQuestion
        {
            get
            {
                return m_dtLastLowVersionQuestion;
            }
            set
            {
                m_dtLastLowVersionQuestion = value;
            }
        }

        private bool m_bEnableMessages;
        public bool EnableMessages
        {
            get
            {
                return m_bEnableMessages;
            }
            set
            {
                m_bEnableMessages = value;
            }
        }
        private DateTime m_dtLastPerformanceSend;
        public DateTime LastPerformanceDataSend
        {
            get
            {
                return m_dtLastPerformanceSend;
            }
            set
            {
                m_dtLastPerformanceSend = value;
            }
        }

        #region Timestamps and environment

        private DateTime m_dtLastAutoFind;
        public DateTime LastAutoFind
        {
            get
            {
                return m_dtLastAutoFind;
            }
            set
            {
                m_dtLastAutoFind = value;
            }
        }

        private DateTime m_dtLastAutoload;
        public DateTime LastAutoload
        {
            get
            {
                return m_dtLastAutoload;
            }
            set
            {
                m_dtLastAutoload = value;
            }
        }

        private int m_iScreenResWidth;
        public int ScreenResWidth
        {
            get
            {
                return m_iScreenResWidth;
            }
            set
            {
                m_iScreenResWidth = value;
            }
        }

        private int m_iScreenResHeight;
        public int ScreenResHeight
        {
            get
            {
                return m_iScreenResHeight;
            }
            set
            {
                m_iScreenResHeight = value;
            }
        }

        /// <summary>
        /// DirSearch sets this and EdgenetExists to true when it finds the matching executable, and
        /// it clears both before a full drive search.
        /// </summary>
        private bool m_bFenevisionExists;
        public bool FenevisionExists
        {
            get
            {
                return m_bFenevisionExists;
            }
            set
            {
                m_bFenevisionExists = value;
            }
        }

        private bool m_bEdgenetExists;
        public bool EdgenetExists
        {
            get
            {
                return m_bEdgenetExists;
            }
            set
            {
                m_bEdgenetExists = value;
            }
        }

        #endregion


        /// <summary>
        /// These defaults stay in place when no config file exists or an element is missing. The
        /// FENMERO and low-version times start at now, so a fresh install counts as having just done
        /// both. The other times start at MinValue, read as never.
        /// </summary>
        public BaseCampAppInfo()
        {
            LastFENMEROConnection = DateTime.Now;
            LastLowVersionQuestion = DateTime.Now;
            EnableMessages = false;
            LastPerformanceDataSend = DateTime.MinValue;

            m_dtLastAutoFind = DateTime.MinValue;
            m_dtLastAutoload = DateTime.MinValue;
            m_iScreenResWidth = 0;
            m_iScreenResHeight = 0;
            FenevisionExists = false;
            EdgenetExists = false;
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, so each call replaces the whole config
        /// rather than appending to it. Exceptions from serializing, encrypting or opening the file
        /// are not caught here and reach the caller.
        /// </summary>
        public void WriteConfig(string Path)
        {
            string sConfigInfo = GetSerialization();
            Encryption Enc = new Encryption();
            byte[] bArray = Enc.Encrypt(sConfigInfo);
            using (BinaryWriter bw = new BinaryWriter(File.Open(Path, FileMode.Create)))
            {
                bw.Write(bArray);
            }
            // Runs after the using block has closed the writer, so the file is complete and no
            // longer held open when its security is changed.
            SharedFunctions.SetFileSecurity(Path);
        }

        /// <summary>
        /// A missing or empty file leaves every property as it was, so the constructor defaults
        /// hold. A file that fails to decrypt or parse throws to the caller.
        /// </summary>
        public void LoadFromConfig(string Path)
        {
            if (File.Exists(Path))
            {
                byte[] bArray;
                using (BinaryReader br = new BinaryReader(File.Open(Path, FileMode.Open)))
                {
                    bArray = br.ReadBytes((int)br.BaseStream.Length);
                }
                if (bArray != null && bArray.Length > 0)
                {
                    Encryption Enc = new Encryption();
                    byte[] bDecrypt = Enc.Decrypt(bArray);
                    // The decrypted bytes are read as UTF-8, so Decrypt must give back the bytes
                    // of the string that Encrypt was handed.
                    LoadSerialization(UTF8Encoding.UTF8.GetString(bDecrypt));
                }
            }
        }

        /// <summary>
        /// Builds a ClientConfig root with one child per property, each holding its value as text.
        /// Dates use the invariant culture, so a file written under one regional setting reads back
        /// under another. That format keeps whole seconds only, so fractions of a second are lost
        /// across a save and load.
        /// </summary>
        public string GetSerialization()
        {
            XmlWriterSettings xSettings = new XmlWriterSettings();
            xSettings.Indent = true;
            // With no declaration, the returned string starts directly at the ClientConfig
            // element.
            xSettings.OmitXmlDeclaration = true;
            xSettings.ConformanceLevel = ConformanceLevel.Auto;

            StringBuilder sb = new StringBuilder();
            XmlWriter xWriter = XmlWriter.Create(sb, xSettings);
            xWriter.WriteStartElement("ClientConfig");

            xWriter.WriteStartElement("LastFENMEROConnection");
            xWriter.WriteString(LastFENMEROConnection.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xWriter.WriteEndElement();

            xWriter.WriteStartElement("LastLowVersionQuestion");
            xWriter.WriteString(LastLowVersionQuestion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xWriter.WriteEndElement();

            xWriter.WriteStartElement("EnableMessages");
            // Boolean text is True or False, which both Convert.ToBoolean and Boolean.Parse in
            // LoadSerialization accept.
            xWriter.WriteString(EnableMessages.ToString());
            xWriter.WriteEndElement();

            xWriter.WriteStartElement("LastPerformanceDataSend");
            xWriter.WriteString(LastPerformanceDataSend.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xWriter.WriteEndElement();

			xWriter.WriteStartElement("LastAutoFind");
			xWriter.WriteString(LastAutoFind.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xWriter.WriteEndElement();

			xWriter.WriteStartElement("LastAutoload");
			xWriter.WriteString(LastAutoload.ToString(System.Globalization.CultureInfo.InvariantCulture));
			xWriter.WriteEndElement();

			xWriter.WriteStartElement("ScreenResWidth");
			xWriter.WriteString(ScreenResWidth.ToString());
			xWriter.WriteEndElement();

			xWriter.WriteStartElement("ScreenResHeight");
			xWriter.WriteString(ScreenResHeight.ToString());
			xWriter.WriteEndElement();

			xWriter.WriteStartElement("EdgenetExists");
			xWriter.WriteString(EdgenetExists.ToString());
			xWriter.WriteEndElement();

			xWriter.WriteStartElement("FenevisionExists");
			xWriter.WriteString(FenevisionExists.ToString());
			xWriter.WriteEndElement();

            xWriter.WriteEndElement();
            // Flush and Close push the buffered XML into the StringBuilder, and reading sb before
            // this could return a partial document.
            xWriter.Flush();
            xWriter.Close();

            return sb.ToString();
        }

        /// <summary>
        /// LoadXml throws XmlException on malformed text. Otherwise the root element, whatever its
        /// name, goes to the node overload.
        /// </summary>
        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(serialization);
            LoadSerialization(doc.DocumentElement);
        }

        /// <summary>
        /// Looks up each child by name directly under node. A missing child keeps the current
        /// value. A child whose text does not parse throws, and properties assigned before it keep
        /// their new values while the rest stay unchanged.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode subNode;

            subNode = node.SelectSingleNode("LastFENMEROConnection");
            if (subNode != null) LastFENMEROConnection = Convert.ToDateTime(subNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            subNode = node.SelectSingleNode("LastLowVersionQuestion");
            if (subNode != null) LastLowVersionQuestion = Convert.ToDateTime(subNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            subNode = node.SelectSingleNode("EnableMessages");
            if (subNode != null) EnableMessages = Convert.ToBoolean(subNode.InnerText);

            subNode = node.SelectSingleNode("LastPerformanceDataSend");
            if (subNode != null) LastPerformanceDataSend = Convert.ToDateTime(subNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            subNode = node.SelectSingleNode("LastAutoFind");
            if (subNode != null) LastAutoFind = Convert.ToDateTime(subNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            subNode = node.SelectSingleNode("LastAutoload");
            if (subNode != null)
            {
                LastAutoload = Convert.ToDateTime(subNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            }

            subNode = node.SelectSingleNode("ScreenResWidth");
            // Convert.ToInt32 throws on empty or non-numeric text and on values outside the int
            // range.
            if (subNode != null) ScreenResWidth = Convert.ToInt32(subNode.InnerText);

            subNode = node.SelectSingleNode("ScreenResHeight");
            if (subNode != null) ScreenResHeight = Convert.ToInt32(subNode.InnerText);

            subNode = node.SelectSingleNode("EdgenetExists");
            if (subNode != null) EdgenetExists = Boolean.Parse(subNode.InnerText);

            subNode = node.SelectSingleNode("FenevisionExists");
            if (subNode != null) FenevisionExists = Boolean.Parse(subNode.InnerText);
        }
    }
}
