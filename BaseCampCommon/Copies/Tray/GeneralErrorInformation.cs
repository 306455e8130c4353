/*
 * Holds the context of a reported error (application, version, region, date, date format, time
 * zone and the user's own description) and converts it to and from an XML element named
 * GeneralErrorInformation. WriteSerialization writes the date in a fixed pattern with the
 * invariant culture. LoadSerialization parses the date with the same pattern and a culture that a
 * CultureInfo attribute may override. GetSerialization wraps WriteSerialization with an indented
 * string writer.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

namespace BaseCampCommon
{
    /// <summary>
    /// General Error Information Data class.
    /// </summary>
    public class GeneralErrorInformation
    {
        string m_sApplication;

        /// <summary>
        /// Application that is experiencing the problem.
        /// </summary>
        public string Application
        {
            get { return m_sApplication; }
            set { m_sApplication = value; }
        }

        string m_sVersion;

        /// <summary>
        /// Version of the code being ran for that Application.
        /// </summary>
        public string Version
        {
            get { return m_sVersion; }
            set { m_sVersion = value; }
        }

        string m_sRegion;

        /// <summary>
        /// Region we are running in.
        /// </summary>
        public string Region
        {
            get { return m_sRegion; }
            set { m_sRegion = value; }
        }

	    DateTime m_dtDate;

        /// <summary>
        /// Date we encountered the error.
        /// </summary>
	    public DateTime Date
	    {
		    get { return m_dtDate;}
		    set { m_dtDate = value;}
	    }

	    string m_sDateFormat;

        /// <summary>
        /// Date format the user's region is in.
        /// </summary>
	    public string DateFormat
	    {
		    get { return m_sDateFormat;}
		    set { m_sDateFormat = value;}
	    }


	    string m_sTimeZone;

        /// <summary>
        /// Time Zone the user is in and the time.
        /// </summary>
	    public string TimeZone
	    {
		    get { return m_sTimeZone;}
		    set { m_sTimeZone = value;}
	    }


	    string m_sUserEnteredDescription;

        /// <summary>
        /// User provided description of the error.
        /// </summary>
	    public string UserEnteredDescription
	    {
		    get { return m_sUserEnteredDescription;}
		    set { m_sUserEnteredDescription = value;}
	    }

        /// <summary>
        /// All seven elements must be present; a missing one makes reading InnerText throw
        /// NullReferenceException.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            IFormatProvider cultureInfo = CultureInfo.InvariantCulture;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(sXML);

            // Try to get culture info.
            XmlNode node = xmlDoc.DocumentElement.FirstChild;

            // The CultureInfo attribute is looked for only on the root's first child. Any failure
            // here, such as no first child, a node with no attributes or an unknown culture name,
            // is swallowed and leaves the invariant culture in place. WriteSerialization writes no
            // attributes, so for its own output the culture stays invariant.
            try
            {
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    if (node.Attributes[i].Name == "CultureInfo")
                        cultureInfo = new CultureInfo(node.Attributes[i].Value, true);

                }
            }
            catch { }

            // The second parse reads the same text, and the fields are taken from this document.
            XmlDocument xmlDoc2 = new XmlDocument();
            xmlDoc2.XmlResolver = null;
            xmlDoc2.LoadXml(sXML);
            
            Application = xmlDoc2.DocumentElement.SelectSingleNode("Application").InnerText;
            // The ':' in the pattern stands for the culture's time separator, and the pattern has
            // no fractional seconds, so the writer's output reloads without milliseconds.
            Date = DateTime.ParseExact(xmlDoc2.DocumentElement.SelectSingleNode("Date").InnerText, 
                                                                                    "yyyy-MM-dd HH:mm:ss", 
                                                                                    cultureInfo);
            DateFormat = xmlDoc2.DocumentElement.SelectSingleNode("DateFormat").InnerText;
            Region = xmlDoc2.DocumentElement.SelectSingleNode("Region").InnerText;
            TimeZone = xmlDoc2.DocumentElement.SelectSingleNode("TimeZone").InnerText;
            UserEnteredDescription = xmlDoc2.DocumentElement.SelectSingleNode("UserEnteredDescription").InnerText;
            Version = xmlDoc2.DocumentElement.SelectSingleNode("Version").InnerText;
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

        internal void WriteSerialization(System.Xml.XmlWriter myXmlTextWriter)
        {
            myXmlTextWriter.WriteStartElement("GeneralErrorInformation");
            // The culture is fixed to invariant here, so the date text does not depend on the
            // machine's settings.
            IFormatProvider cultureInfo = CultureInfo.InvariantCulture;

            myXmlTextWriter.WriteStartElement("Application");
            // A null string produces an empty element, which LoadSerialization reads back as an
            // empty string.
            myXmlTextWriter.WriteString(Application);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("Date");
            myXmlTextWriter.WriteString(Date.ToString("yyyy-MM-dd HH:mm:ss", cultureInfo));
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("DateFormat");
            myXmlTextWriter.WriteString(DateFormat);
            myXmlTextWriter.WriteEndElement();


            myXmlTextWriter.WriteStartElement("Region");
            myXmlTextWriter.WriteString(Region);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("TimeZone");
            myXmlTextWriter.WriteString(TimeZone);
            myXmlTextWriter.WriteEndElement();


            myXmlTextWriter.WriteStartElement("UserEnteredDescription");
            myXmlTextWriter.WriteString(UserEnteredDescription);
            myXmlTextWriter.WriteEndElement();


            myXmlTextWriter.WriteStartElement("Version");
            myXmlTextWriter.WriteString(Version);
            myXmlTextWriter.WriteEndElement();


            myXmlTextWriter.WriteEndElement();
        }


    }
}
