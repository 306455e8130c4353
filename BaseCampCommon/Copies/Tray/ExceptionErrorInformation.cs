/*
 * Holds the level, type, target, message and stack trace of one exception and converts them to and
 * from an XML element named ExceptionErrorInformation. GetSerialization creates an indented writer
 * over a string and calls WriteSerialization. ExceptionErrorInformationList calls
 * WriteSerialization directly with its own writer. LoadSerialization parses the XML text of one
 * element back into the properties.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BaseCampCommon
{
    /// <summary>
    /// Exception Error Information Data class.
    /// </summary>
    public class ExceptionErrorInformation
    {
        int m_iLevel;

        /// <summary>
        /// Level of Exception under inspection
        /// </summary>
        public int Level
        {
            get { return m_iLevel; }
            set { m_iLevel = value; }
        }

        string m_sType;

        /// <summary>
        /// Type of Exception under inspection.
        /// </summary>
        public string Type
        {
            get { return m_sType; }
            set { m_sType = value; }
        }

        string m_sTarget;

        /// <summary>
        /// Target of this Exception Scrutiny
        /// </summary>
        public string Target
        {
            get { return m_sTarget; }
            set { m_sTarget = value; }
        }

	    string m_sMessage;

        /// <summary>
        /// Message in the Exception we wish to share.
        /// </summary>
	    public string Message
	    {
		    get { return m_sMessage;}
		    set { m_sMessage = value;}
	    }

	    string m_sStackTrace;

        /// <summary>
        /// StackTrace of the Exception telling what methods in what files we been into.
        /// </summary>
	    public string StackTrace
	    {
		    get { return m_sStackTrace;}
		    set { m_sStackTrace = value;}
	    }

        /// <summary>
        /// All five child elements must exist. If one is missing, SelectSingleNode returns null and
        /// reading InnerText throws NullReferenceException, after the earlier properties have
        /// already been set. The root element's name is not checked.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(sXML);

            // int.Parse uses the current culture, the same culture Level.ToString uses in
            // WriteSerialization.
            Level = int.Parse(xmlDoc.DocumentElement.SelectSingleNode("Level").InnerText);
            Message = xmlDoc.DocumentElement.SelectSingleNode("Message").InnerText;
            StackTrace = xmlDoc.DocumentElement.SelectSingleNode("StackTrace").InnerText;
            Target = xmlDoc.DocumentElement.SelectSingleNode("Target").InnerText;
            Type = xmlDoc.DocumentElement.SelectSingleNode("Type").InnerText;
        }

        public string GetSerialization()
        {
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Indent = true;
            ws.OmitXmlDeclaration = true;
            ws.ConformanceLevel = System.Xml.ConformanceLevel.Auto;
            StringBuilder str = new StringBuilder();
            XmlWriter xmlTextWriter = XmlWriter.Create(str, ws);
            WriteSerialization(xmlTextWriter);
            xmlTextWriter.Flush();
            xmlTextWriter.Close();

            return str.ToString();
        }

        /// <summary>
        /// Writes every element even when a string is null. WriteString writes no text for null, so
        /// a null Message becomes an empty element and reloads as an empty string rather than null.
        /// </summary>
        internal void WriteSerialization(System.Xml.XmlWriter myXmlTextWriter)
        {
            myXmlTextWriter.WriteStartElement("ExceptionErrorInformation");

            myXmlTextWriter.WriteStartElement("Level");
            myXmlTextWriter.WriteString(Level.ToString());
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("Message");
            myXmlTextWriter.WriteString(Message);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("StackTrace");
            myXmlTextWriter.WriteString(StackTrace);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("Target");
            myXmlTextWriter.WriteString(Target);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("Type");
            myXmlTextWriter.WriteString(Type);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteEndElement();
        }


    }
}
