/*
 * Keeps a list of ExceptionErrorInformation entries and converts it to and from an XML element
 * named ExceptionErrorInformationList, passing each entry to its own WriteSerialization and
 * LoadSerialization.
 */
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Web;
using System.Collections;

namespace BaseCampCommon
{
    public class ExceptionErrorInformationList : ArrayList
    {
        public void LoadSerialization(string sXML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(sXML);

            // Each child element is turned back into text with OuterXml and parsed again by the
            // entry. Loaded entries are appended after any already in the list.
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                ExceptionErrorInformation child = new ExceptionErrorInformation();
                child.LoadSerialization(node.OuterXml);
                
                Add(child);
            }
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
            myXmlTextWriter.WriteStartElement("ExceptionErrorInformationList");

            // The foreach casts each item, so anything other than an ExceptionErrorInformation
            // added to this ArrayList makes it throw InvalidCastException.
            foreach (ExceptionErrorInformation child in this)
            {
                child.WriteSerialization(myXmlTextWriter);
            }

            myXmlTextWriter.WriteEndElement();
        }

    }
}
