/*
 * Holds one error report and converts it to and from an XML fragment. GetSerialization writes a
 * BaseCampError root element with a child element per property, and the two LoadSerialization
 * overloads read those children back. The string overload parses the text and passes its root
 * element to the node overload, which fills in the properties.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;

namespace BaseCampCommon
{
    /// <summary>
    /// An error report exchanged as XML, with element names shared by GetSerialization and
    /// LoadSerialization.
    /// </summary>
    public class BaseCampError
    {
		#region Properties
		/// <summary>
		/// The properties are plain pass-throughs with no checks; all format rules live in the
		/// serialization methods below.
		/// </summary>
		private Guid m_gInstallGuid;
        public Guid InstallGuid
        {
            get
            {
                return m_gInstallGuid;
            }
            set
            {
                m_gInstallGuid = value;
            }
        }

        private BaseCampErrorType m_eType;
		public BaseCampErrorType Type
        {
            get
            {
                return m_eType;
            }
            set
            {
                m_eType = value;
            }
        }

        private string m_sMessage;
		public string Message
        {
            get
            {
                return m_sMessage;
            }
            set
            {
                m_sMessage = value;
            }
        }

        private string m_sSource;
		public string Source
        {
            get
            {
                return m_sSource;
            }
            set
            {
                m_sSource = value;
            }
        }

        private string m_sStackTrace;
		public string StackTrace
        {
            get
            {
                return m_sStackTrace;
            }
            set
            {
                m_sStackTrace = value;
            }
        }
		#endregion

        #region Serialization Functions
		public string GetSerialization()
        {
            XmlWriterSettings xSettings = new XmlWriterSettings();
            xSettings.Indent = true;
            xSettings.OmitXmlDeclaration = true;
            // With the declaration omitted, the result is a bare element that can be embedded in
            // other XML or passed straight to LoadSerialization.
            xSettings.ConformanceLevel = ConformanceLevel.Auto;

            StringBuilder sb = new StringBuilder();
            // The writer's output goes into sb, and indenting puts each child element on its own
            // line without changing the text inside it.
            XmlWriter xWriter = XmlWriter.Create(sb, xSettings);
            xWriter.WriteStartElement("BaseCampError");

            xWriter.WriteStartElement("InstallGuid");
            // Guid.ToString() uses the hyphenated 32-hex-digit format, which the Guid constructor
            // in LoadSerialization accepts.
            xWriter.WriteString(this.InstallGuid.ToString());
            xWriter.WriteEndElement();

            xWriter.WriteStartElement("Type");
            // Type is stored as its integer, so renumbering BaseCampErrorType changes the meaning
            // of stored reports.
            xWriter.WriteString(((int)this.Type).ToString(CultureInfo.InvariantCulture));
            xWriter.WriteEndElement();

            // Null or empty text is omitted. On load, a missing element leaves the property unset,
            // so an empty string does not come back as empty.
            if (!String.IsNullOrEmpty(this.Message))
            {
                xWriter.WriteStartElement("Message");
                xWriter.WriteString(this.Message);
                xWriter.WriteEndElement();
            }

            if (!String.IsNullOrEmpty(this.Source))
            {
                xWriter.WriteStartElement("Source");
                xWriter.WriteString(this.Source);
                xWriter.WriteEndElement();
            }

            if (!String.IsNullOrEmpty(this.StackTrace))
            {
                xWriter.WriteStartElement("StackTrace");
                xWriter.WriteString(this.StackTrace);
                xWriter.WriteEndElement();
            }

            xWriter.WriteEndElement();
            // Flush and Close must come before reading sb, or text still buffered in the writer
            // would be missing from the returned string.
            xWriter.Flush();
            xWriter.Close();

            return sb.ToString();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on malformed XML before any property is touched.
            doc.LoadXml(serialization);
            LoadSerialization(doc.DocumentElement);
        }

		/// <summary>
		/// The root element's name is not checked, so any element with matching child names is
		/// accepted. Properties whose element is absent keep their current values, so loading into
		/// a reused instance can mix old and new data.
		/// </summary>
		public void LoadSerialization(XmlNode node)
        {
            XmlNode subNode;

            // SelectSingleNode with a bare name matches only direct children of node and takes the
            // first one if there are duplicates.
            subNode = node.SelectSingleNode("InstallGuid");
            // The Guid constructor throws on malformed text, and the remaining elements are then
            // not loaded.
            if (subNode != null) this.InstallGuid = new Guid(subNode.InnerText);

            subNode = node.SelectSingleNode("Type");
            // An integer with no matching enum member is cast without any error.
            if (subNode != null) this.Type = (BaseCampErrorType)Convert.ToInt32(subNode.InnerText, CultureInfo.InvariantCulture);

            subNode = node.SelectSingleNode("Message");
            // InnerText returns the decoded text, so characters escaped by WriteString, such as <
            // and &, come back unchanged.
            if (subNode != null) this.Message = subNode.InnerText;

            subNode = node.SelectSingleNode("Source");
            if (subNode != null) this.Source = subNode.InnerText;

            subNode = node.SelectSingleNode("StackTrace");
            if (subNode != null) this.StackTrace = subNode.InnerText;
        }
		#endregion
    }
}
