using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BaseCampCommon
{
    /// <summary>
    /// An untyped ArrayList. WriteSerialization casts every item to ExceptionErrorInformation, so
    /// adding anything else throws when the list is written.
    /// </summary>
    public class ExceptionErrorInformationList : System.Collections.ArrayList
    {
        /// <summary>
        /// Fill list from string XML serialization
        /// </summary>
        /// <param name="sXML">String XML Serialization</param>
        public void LoadSerialization(string sXML)
        {
            // Loading appends to the items already in the list; it does not clear them first.
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(sXML);
            // Every child node of the root becomes one record, whatever its name. A comment or
            // whitespace node reaching here would fail in the child's LoadXml.
            foreach (XmlNode childNode in oDoc.DocumentElement.ChildNodes)
            {
                ExceptionErrorInformation child = new ExceptionErrorInformation();
                // Each child is passed as its own XML text and parsed again by the record.
                child.LoadSerialization(childNode.OuterXml);
                Add(child);
            }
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
            // The root wraps zero or more ExceptionErrorInformation elements. An empty list still
            // writes the root element.
            myXmlTextWriter.WriteStartElement("ExceptionErrorInformationList");
            foreach (ExceptionErrorInformation child in this)
            {
                child.WriteSerialization(myXmlTextWriter);
            }
            myXmlTextWriter.WriteEndElement();

        }
    }
}
