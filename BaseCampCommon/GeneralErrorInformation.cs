/*
 * Holds general context for an error report (application, version, region, date, date format, time
 * zone and a user-entered description) and moves it to and from an XML element. WriteSerialization
 * writes seven child elements, with the date in a fixed pattern under the invariant culture, and
 * GetSerialization captures that into a string. LoadSerialization first looks for a CultureInfo
 * attribute on the first child element to choose the culture for parsing the date. It then reads
 * all seven elements by name, each of which must be present.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BaseCampCommon
{
	/// <summary>
	/// Summary description for GeneralErrorInformation.
	/// </summary>
	public class GeneralErrorInformation
	{
		#region Fields
		//
		// Fields
		//
		private string m_sApplication = null;
		private string m_sVersion = null;
		private string m_sRegion = null;
		private DateTime m_dtDate;
		private string m_sDateFormat = null;
		private string m_sTimeZone = null;
		private string m_sUserEnteredDescription = null;
		#endregion

		#region Properties
		//
		// Properties
		//
		public string Application {  get { return m_sApplication; } set { m_sApplication = value; } }
		public string Version {  get { return m_sVersion; } set { m_sVersion = value; } }
		public string Region {  get { return m_sRegion; } set { m_sRegion = value; } }
		public DateTime Date {  get { return m_dtDate; } set { m_dtDate = value; } }
		public string DateFormat {  get { return m_sDateFormat; } set { m_sDateFormat = value; } }
		public string TimeZone {  get { return m_sTimeZone; } set { m_sTimeZone = value; } }
		public string UserEnteredDescription {  get { return m_sUserEnteredDescription; } set { m_sUserEnteredDescription = value; } }
		#endregion

        #region Public Functions
        /// <summary>
        /// Fill fields from string XML serialization
        /// </summary>
        /// <param name="sXML">String XML Serialization</param>
        public void LoadSerialization(string sXML)
		{
            // Starts as the invariant culture, the one WriteSerialization formats with, and is
            // replaced only when a CultureInfo attribute names a culture.
            IFormatProvider oProvider = System.Globalization.CultureInfo.InvariantCulture;

            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(sXML);
            
            // For XML produced by WriteSerialization the first child is the Application element,
            // which carries no attributes, so the invariant provider is kept.
            XmlNode oFirstChildNode=oDoc.DocumentElement.FirstChild;
			// Any exception in this scan, such as a first child with no attribute collection or a
			// culture name that is not recognized, is swallowed, and the provider stays invariant.
			try
			{
                for (int i=0; i<oFirstChildNode.Attributes.Count; i++)
                {
                    if (oFirstChildNode.Attributes[i].Name == "CultureInfo")
                    {
                        // The attribute value is passed as a culture name; with useUserOverride
                        // true, the user's settings apply when that culture is the current one.
                        oProvider=new System.Globalization.CultureInfo(oFirstChildNode.Attributes[i].Value,true);
                    }
                }
            }
            catch { }

			// The same string is parsed again into a second document, which holds the same content
			// and is used for the field reads.
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(sXML);

			Application = doc.DocumentElement.SelectSingleNode("Application").InnerText;
			// ParseExact requires exactly the four-digit year, month, day and 24-hour time pattern
			// that WriteSerialization writes. The ":" in the pattern is the provider's time
			// separator, which is ":" under the invariant culture. The result carries no time zone
			// information.
			Date = System.DateTime.ParseExact(doc.DocumentElement.SelectSingleNode("Date").InnerText,"yyyy-MM-dd HH:mm:ss",oProvider);
			DateFormat = doc.DocumentElement.SelectSingleNode("DateFormat").InnerText;
			Region = doc.DocumentElement.SelectSingleNode("Region").InnerText;
			TimeZone = doc.DocumentElement.SelectSingleNode("TimeZone").InnerText;
			// Every element is required; a missing one makes SelectSingleNode return null, and
			// InnerText then throws a NullReferenceException.
			UserEnteredDescription = doc.DocumentElement.SelectSingleNode("UserEnteredDescription").InnerText;
			Version = doc.DocumentElement.SelectSingleNode("Version").InnerText;
		}

        /// <summary>
        /// Get XML serialization format as a string
        /// </summary>
        /// <returns>Serialization</returns>
		public string GetSerialization()
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			settings.ConformanceLevel = ConformanceLevel.Auto; 

			StringBuilder sb = new StringBuilder();
			XmlWriter xmlWriter = XmlWriter.Create(sb, settings);

			WriteSerialization(xmlWriter);

			xmlWriter.Flush();
			xmlWriter.Close();

			return sb.ToString();
		}

        /// <summary>
        /// Write to XML serialization format file
        /// </summary>
        /// <param name="myXmlTextWriter">XML writer over top of text file</param>
		internal void WriteSerialization(XmlWriter myXmlTextWriter)
		{
			myXmlTextWriter.WriteStartElement("GeneralErrorInformation");
			IFormatProvider provider = System.Globalization.CultureInfo.InvariantCulture;

			myXmlTextWriter.WriteStartElement("Application", null);
			// A null string property is written as an empty element and reads back as an empty
			// string.
			myXmlTextWriter.WriteString(this.Application);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("Date", null);
			// The date goes out as year-month-day and 24-hour time to the second. Fractional
			// seconds are dropped, so a reloaded Date can differ from the original by less than
			// one second.
			myXmlTextWriter.WriteString(this.Date.ToString("yyyy-MM-dd HH:mm:ss",provider));
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("DateFormat", null);
			myXmlTextWriter.WriteString(this.DateFormat);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("Region", null);
			myXmlTextWriter.WriteString(this.Region);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("TimeZone", null);
			myXmlTextWriter.WriteString(this.TimeZone);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("UserEnteredDescription", null);
			myXmlTextWriter.WriteString(this.UserEnteredDescription);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("Version", null);
			myXmlTextWriter.WriteString(this.Version);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteEndElement();
		}
		#endregion
	}
}
