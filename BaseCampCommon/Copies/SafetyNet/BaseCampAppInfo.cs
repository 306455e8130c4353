/*
 * Keeps a machine's client state (five timestamps, a messages switch, a screen size and two
 * presence flags) and stores it on disk as encrypted XML. WriteConfig builds the XML with
 * GetSerialization, encrypts it and writes the bytes. LoadFromConfig reads those bytes back,
 * decrypts them, decodes them as UTF-8 and passes the text to LoadSerialization, which parses it
 * and hands the root element to the XmlNode overload. Only elements present in the XML overwrite a
 * property. Loading an older or partial file therefore leaves the other values as they were, which
 * for a new instance means the constructor defaults.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Xml;
using System.IO;

namespace BaseCampCommon
{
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
        
        public DateTime LastFENMEROConnection
        {
            get { return m_dtLastFENMEROConnection; }
            set { m_dtLastFENMEROConnection = value; }
        }

        public DateTime LastLowVersionQuestion
        {
            get { return m_dtLastLowVersionQuestion; }
            set { m_dtLastLowVersionQuestion = value; }
        }

        public bool EnableMessages
        {
            get { return m_bEnableMessages; }
            set { m_bEnableMessages = value; }
        }

        public DateTime LastPerformanceDataSend
        {
            get { return m_dtLastPerformanceSend; }
            set { m_dtLastPerformanceSend = value; }
        }

        public DateTime LastAutoFind
        {
            get { return m_dtLastAutoFind; }
            set { m_dtLastAutoFind = value; }
        }

        public DateTime LastAutoload
        {
            get { return m_dtLastAutoload; }
            set { m_dtLastAutoload = value; }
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
        public bool FenevisionExists
        {
            get { return m_bFenevisionExists; }
            set { m_bFenevisionExists = value; }
        }
        public bool EdgenetExists
        {
            get { return m_bEdgenetExists; }
            set { m_bEdgenetExists = value; }
        }

        /// <summary>
        /// Two timestamps start at the current local time and the other three at DateTime.MinValue.
        /// The messages switch and both flags start false, and the screen size starts at 0 by 0.
        /// These values remain for any element a loaded file lacks.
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
        /// Replaces the whole file at Path, since FileMode.Create truncates an existing file.
        /// BinaryWriter.Write(byte[]) writes the encrypted bytes as they are, with no length
        /// prefix, which lets LoadFromConfig read the file's full length as one block.
        /// </summary>
        public void WriteConfig(string Path)
        {
            string sData = GetSerialization();
            Encryption enc = new Encryption();
            byte[] encbytes = enc.Encrypt(sData);

            using (BinaryWriter bw = new BinaryWriter(System.IO.File.Open(Path, FileMode.Create)))
            {
                bw.Write(encbytes);
            }
            // Runs only after the using block has closed the writer, so the file is complete and
            // no longer held open when its security is set.
            SharedFunctions.SetFileSecurity(Path);
        }

        /// <summary>
        /// A missing file, or one of zero bytes, leaves every property unchanged and raises
        /// nothing. XML that LoadSerialization cannot parse or convert lets its exception reach the
        /// caller.
        /// </summary>
        public void LoadFromConfig(string Path)
        {
            if (System.IO.File.Exists(Path))
            {
                BinaryReader stream = new BinaryReader(System.IO.File.Open(Path, FileMode.Open));
                // The stream length is cast to int, so this single read covers files of up to
                // int.MaxValue bytes.
                byte[] rawbytes = stream.ReadBytes((int)stream.BaseStream.Length);
                stream.Close();
                if (rawbytes != null && rawbytes.Length > 0)
                {
                    Encryption enc = new Encryption();
                    byte[] decbytes = enc.Decrypt(rawbytes);

                    // The decrypted bytes are taken as UTF-8 text before parsing.
                    LoadSerialization(System.Text.Encoding.UTF8.GetString(decbytes));
                }
            }
        }

        /// <summary>
        /// Writes one ClientConfig root with a child element per property. The child order does not
        /// matter to LoadSerialization, which looks each one up by name. Dates use the invariant
        /// culture's general pattern, which stops at whole seconds, so sub-second parts and the
        /// DateTimeKind are lost on a round trip.
        /// </summary>
        public string GetSerialization()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // With no XML declaration, the returned string starts directly with the root element.
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;

            StringBuilder sb = new StringBuilder();
            // The writer's output is only certain to be in sb after Flush and Close, which is why
            // sb is read after them.
            XmlWriter xmlWriter = XmlWriter.Create(sb, settings);

            xmlWriter.WriteStartElement("ClientConfig");

            xmlWriter.WriteStartElement("LastFENMEROConnection");
            // The invariant culture keeps the text independent of the machine's regional settings,
            // so a file written under one culture parses under another.
            xmlWriter.WriteString(LastFENMEROConnection.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LastLowVersionQuestion");
            xmlWriter.WriteString(LastLowVersionQuestion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("EnableMessages");
            // Booleans come out as True or False, which both Convert.ToBoolean and Boolean.Parse
            // accept back regardless of case.
            xmlWriter.WriteString(EnableMessages.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LastPerformanceDataSend");
            xmlWriter.WriteString(LastPerformanceDataSend.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LastAutoFind");
            xmlWriter.WriteString(LastAutoFind.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LastAutoload");
            xmlWriter.WriteString(LastAutoload.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ScreenResWidth");
            // Integers are written, and later read, with the current culture rather than the
            // invariant culture used for the dates.
            xmlWriter.WriteString(ScreenResWidth.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("ScreenResHeight");
            xmlWriter.WriteString(ScreenResHeight.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("EdgenetExists");
            xmlWriter.WriteString(EdgenetExists.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("FenevisionExists");
            xmlWriter.WriteString(FenevisionExists.ToString());
            xmlWriter.WriteEndElement();

            // Closes ClientConfig after every child element, leaving a single well-formed root.
            xmlWriter.WriteEndElement();

            xmlWriter.Flush();
            xmlWriter.Close();

            return sb.ToString();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml throws an XmlException on text that is not well formed, before any property
            // is touched.
            doc.LoadXml(serialization);

            LoadSerialization(doc.DocumentElement);
        }

        /// <summary>
        /// Each lookup uses a bare element name, which SelectSingleNode matches only among node's
        /// direct children, so node must be the ClientConfig element itself. Properties are
        /// assigned one at a time in this order. If a value fails to convert, the ones before it
        /// are already changed and the ones after it keep their old values.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode targetNode = node.SelectSingleNode("LastFENMEROConnection");

            if (targetNode != null)
            {
                // Parsed with the invariant culture to match how GetSerialization wrote it.
                LastFENMEROConnection = Convert.ToDateTime(targetNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            }

            targetNode = node.SelectSingleNode("LastLowVersionQuestion");

            if (targetNode != null)
            {
                LastLowVersionQuestion = Convert.ToDateTime(targetNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            }

            targetNode = node.SelectSingleNode("EnableMessages");

            if (targetNode != null)
            {
                EnableMessages = Convert.ToBoolean(targetNode.InnerText);
            }

            targetNode = node.SelectSingleNode("LastPerformanceDataSend");

            if (targetNode != null)
            {
                LastPerformanceDataSend = Convert.ToDateTime(targetNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            }

            targetNode = node.SelectSingleNode("LastAutoFind");

            if (targetNode != null)
            {
                LastAutoFind = Convert.ToDateTime(targetNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            }

            targetNode = node.SelectSingleNode("LastAutoload");

            if (targetNode != null)
            {
                LastAutoload = Convert.ToDateTime(targetNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            }

            targetNode = node.SelectSingleNode("ScreenResWidth");

            if (targetNode != null)
            {
                // Empty or non-numeric text throws here, whereas a missing element is simply
                // skipped.
                ScreenResWidth = Convert.ToInt32(targetNode.InnerText);
            }

            targetNode = node.SelectSingleNode("ScreenResHeight");

            if (targetNode != null)
            {
                ScreenResHeight = Convert.ToInt32(targetNode.InnerText);
            }

            targetNode = node.SelectSingleNode("EdgenetExists");

            if (targetNode != null)
            {
               // Boolean.Parse takes True or False in any letter case, with surrounding white
               // space allowed; any other text throws.
               EdgenetExists = Boolean.Parse(targetNode.InnerText);
            }

            targetNode = node.SelectSingleNode("FenevisionExists");

            if (targetNode != null)
            {
                FenevisionExists = Boolean.Parse(targetNode.InnerText);
            }
        }
    }
}
