/*
 * Holds the details of one exception (nesting level, message, stack trace, target and type) and
 * converts them to and from a flat XML element. WriteSerialization emits the five values under an
 * ExceptionErrorInformation element, GetSerialization captures that into a string, and
 * LoadSerialization reads the five elements back by name. WriteSerialization is internal and takes
 * the caller's writer, which lets the list type write many records into one document.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BaseCampCommon
{
	/// <summary>
	/// Summary description for ExceptionErrorInformation.
	/// </summary>
	public class ExceptionErrorInformation
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public ExceptionErrorInformation()
		{
		}
		#region Fields
		//
		// Fields
		//
		private int m_iLevel;
		/// <summary>
		/// String fields start as null. A null is written as an empty element and so reads back as
		/// an empty string, not null.
		/// </summary>
		private string m_sType = null;
		private string m_sTarget = null;
		private string m_sMessage = null;
		private string m_sStackTrace = null;
		#endregion

		#region Properties
	    //
		// Properties
		//
		public int Level {  get { return m_iLevel; } set { m_iLevel = value; } }
		public string Type { get { return m_sType; } set { m_sType = value; } }
		public string Target { get { return m_sTarget; } set { m_sTarget = value; } }
		public string  Message { get { return m_sMessage; } set { m_sMessage = value; } }
		public string StackTrace { get { return m_sStackTrace; } set { m_sStackTrace = value; } }
		#endregion

		#region Public Functions
        /// <summary>
        /// Fill fields from string XML serialization
        /// </summary>
        /// <param name="sXML">String XML Serialization</param>
		public void LoadSerialization(string sXML)
		{
			// The string must be one element whose children include Level, Message, StackTrace,
			// Target and Type. If any is missing, SelectSingleNode returns null and reading
			// InnerText throws a NullReferenceException.
			XmlDocument oDoc = new XmlDocument();
			oDoc.XmlResolver = null;
			oDoc.LoadXml(sXML);
			
			// int.Parse uses the current culture and throws a FormatException for empty or
			// non-numeric text.
			Level = int.Parse(oDoc.DocumentElement.SelectSingleNode("Level").InnerText);
			Message = oDoc.DocumentElement.SelectSingleNode("Message").InnerText;
			StackTrace = oDoc.DocumentElement.SelectSingleNode("StackTrace").InnerText;
			Target = oDoc.DocumentElement.SelectSingleNode("Target").InnerText;
			Type = oDoc.DocumentElement.SelectSingleNode("Type").InnerText;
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
			// Close flushes the writer into the StringBuilder, which must happen before ToString
			// reads it.
			xmlWriter.Close();

			return sb.ToString();
		}

        /// <summary>
        /// Write to XML serialization format file
        /// </summary>
        /// <param name="myXmlTextWriter">XML writer over top of text file</param>
		internal void WriteSerialization(XmlWriter myXmlTextWriter)
		{
			// Children are written in the order Level, Message, StackTrace, Target, Type. The
			// reader looks them up by name, so this order is not needed for loading.
			myXmlTextWriter.WriteStartElement("ExceptionErrorInformation");
			myXmlTextWriter.WriteStartElement("Level", null);
			myXmlTextWriter.WriteString(this.Level.ToString());
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("Message", null);
			myXmlTextWriter.WriteString(this.Message);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("StackTrace", null);
			myXmlTextWriter.WriteString(this.StackTrace);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("Target", null);
			myXmlTextWriter.WriteString(this.Target);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteStartElement("Type", null);
			myXmlTextWriter.WriteString(this.Type);
			myXmlTextWriter.WriteEndElement();
			myXmlTextWriter.WriteEndElement();
		}

	}
	#endregion
}
