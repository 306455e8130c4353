/*
 * Holds one error record and converts it to and from an XML fragment. GetSerialization writes a
 * BaseCampError element. That element always holds InstallGuid and Type, and holds Message, Source
 * and StackTrace only when they are non-empty. LoadSerialization reads the same child names back.
 * Any property whose element is absent keeps its current value. The string overload parses the
 * text and passes the root element to the node overload.
 */
using System;
using System.Xml;
using System.Text;
using System.Globalization;

namespace BaseCampCommon
{
    public class BaseCampError
    {
        private Guid m_gInstallGuid;
        private BaseCampErrorType m_eType;
        private string m_sMessage;
        private string m_sSource;
        private string m_sStackTrace;

        public Guid InstallGuid
        {
            get { return m_gInstallGuid; }
            set { m_gInstallGuid = value; }
        }

        public BaseCampErrorType Type
        {
            get { return m_eType; }
            set { m_eType = value; }
        }

        public string Message
        {
            get { return m_sMessage; }
            set { m_sMessage = value; }
        }

        public string Source
        {
            get { return m_sSource; }
            set { m_sSource = value; }
        }

        public string StackTrace
        {
            get { return m_sStackTrace; }
            set { m_sStackTrace = value; }
        }

        public string GetSerialization()
        {
            //***** xml serialzation
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // With the declaration omitted, the returned string starts directly at the
            // BaseCampError element.
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;

            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb, settings);

            writer.WriteStartElement("BaseCampError");
            {
                writer.WriteStartElement("InstallGuid");
                {
                    writer.WriteString(InstallGuid.ToString());
                }
                writer.WriteEndElement();

                writer.WriteStartElement("Type");
                {
                    // The enum is written as its integer in invariant culture, so a member with
                    // value 3 always becomes "3" whatever the current culture is;
                    // LoadSerialization reverses this with Convert.ToInt32.
                    writer.WriteString(((int)Type).ToString(CultureInfo.InvariantCulture));
                }
                writer.WriteEndElement();

                // Null and empty strings are both skipped here, so loading the result leaves
                // Message untouched rather than setting it to an empty string.
                if (!string.IsNullOrEmpty(Message))
                {
                    writer.WriteStartElement("Message");
                    {
                        writer.WriteString(Message);
                    }
                    writer.WriteEndElement();
                }

                if (!string.IsNullOrEmpty(Source))
                {
                    writer.WriteStartElement("Source");
                    {
                        writer.WriteString(Source);
                    }
                    writer.WriteEndElement();
                }

                if (!string.IsNullOrEmpty(StackTrace))
                {
                    writer.WriteStartElement("StackTrace");
                    {
                        writer.WriteString(StackTrace);
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();

            // Flush and Close must come before reading the builder, or buffered output could be
            // missing from the returned string.
            writer.Flush();
            writer.Close();

            return sb.ToString();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(serialization);
            LoadSerialization(doc.DocumentElement);
        }

        public void LoadSerialization(XmlNode node)
        {
            // A bare name in SelectSingleNode matches only direct children of the given node.
            XmlNode subNode = node.SelectSingleNode("InstallGuid");
            if (subNode != null)
            {
                // Text that is not a valid GUID makes the Guid constructor throw FormatException,
                // which propagates to the caller.
                InstallGuid = new Guid(subNode.InnerText);
            }

            subNode = node.SelectSingleNode("Type");
            if (subNode != null)
            {
                // The cast does not check the value, so an integer with no named enum member is
                // stored as it is; non-numeric text throws.
                Type = (BaseCampErrorType)Convert.ToInt32(subNode.InnerText, CultureInfo.InvariantCulture);
            }

            subNode = node.SelectSingleNode("Message");
            if (subNode != null)
            {
                Message = subNode.InnerText;
            }

            subNode = node.SelectSingleNode("Source");
            if (subNode != null)
            {
                Source = subNode.InnerText;
            }

            subNode = node.SelectSingleNode("StackTrace");
            if (subNode != null)
            {
                StackTrace = subNode.InnerText;
            }
        }        
    }
}
