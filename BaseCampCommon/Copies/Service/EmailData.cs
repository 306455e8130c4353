/*
 * Holds one email with an ID and a send-attempt count, and converts it to and from an XML element
 * named EmailData. GetSerialization writes the fields, and LoadSerialization reads the same
 * element names back, leaving any field whose element is absent untouched. Every constructor runs
 * InitVars first, so To is never null after construction and each instance starts with a fresh
 * random ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BaseCampCommon
{
    public class EmailData
    {        
        #region Constructors

        public EmailData()
        {
            InitVars();            
        }

        public EmailData(string to, string from, string subject, string body)
        {
            InitVars();

            To.Add(to);
            From = from;
            Subject = subject;
            Body = body;
        }

        /// <summary>
        /// AddRange copies the given recipients into the list InitVars created; a null list throws
        /// ArgumentNullException.
        /// </summary>
        public EmailData(List<string> to, string from, string subject, string body)
        {
            InitVars();

            To.AddRange(to);
            From = from;
            Subject = subject;
            Body = body;
        }
        #endregion

        #region Public Members

        public Guid ID { get; set; }
        public List<string> To { get; set; }
        public string From { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int NumberOfSendAttempts { get; set; }
        #endregion

        #region Public Methods
        private void InitVars()
        {
            To = new List<string>();

            ID = Guid.NewGuid();
            NumberOfSendAttempts = 0;
        }

        /// <summary>
        /// Empty and null From, Subject or Body are both omitted. A round trip therefore turns an
        /// empty Subject into null: Subject "" writes no element, and loading into a new EmailData
        /// leaves Subject unset.
        /// </summary>
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();

            //Start XML doc
            XmlWriter xml = XmlWriter.Create(sb);
            xml.WriteStartElement("EmailData");

            //Add Serializable Root Attributes
            xml.WriteStartElement("ID");
            xml.WriteString(ID.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("NumberOfSendAttempts");
            xml.WriteString(NumberOfSendAttempts.ToString());
            xml.WriteEndElement();

            //Write out the "To" strings
            if (To.Count > 0)
            {
                // ToList is written only when there is at least one recipient, and each recipient
                // becomes its own To child.
                xml.WriteStartElement("ToList");

                foreach (string item in To)
                {
                    xml.WriteStartElement("To");
                    xml.WriteString(item);
                    xml.WriteEndElement();
                }

                xml.WriteEndElement();
            }

            //Write out the rest of the Email elements
            if (!string.IsNullOrEmpty(From))
            {
                xml.WriteStartElement("From");
                xml.WriteString(From);
                xml.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(Subject))
            {
                xml.WriteStartElement("Subject");
                xml.WriteString(Subject);
                xml.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(Body))
            {
                xml.WriteStartElement("Body");
                xml.WriteString(Body);
                xml.WriteEndElement();
            }

            xml.WriteEndElement();

            // The writer buffers its output, so Flush and Close must run before the StringBuilder
            // is read.
            xml.Flush();
            xml.Close();
                      
            return sb.ToString();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references in the input are not fetched while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(serialization);

            LoadSerialization(doc.DocumentElement);
        }

        /// <summary>
        /// Reads the child elements of node by name. The ID and NumberOfSendAttempts text must
        /// parse as a Guid and an int; otherwise the Guid constructor or int.Parse throws and the
        /// later fields stay unread.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            //Load Serializable Root Attributes
            XmlNode subNode = node.SelectSingleNode("ID");
            if( subNode != null )
                ID = new Guid(subNode.InnerText);
            
            subNode = node.SelectSingleNode("NumberOfSendAttempts");
            if (subNode != null)
                NumberOfSendAttempts = int.Parse(subNode.InnerText); 

            //Load the "To" strings
            subNode = node.SelectSingleNode("ToList");
            if (subNode != null)
            {                
                // Every child of ToList is appended whatever its name, and the list is not cleared
                // first, so loading into an instance that already has recipients keeps them.
                foreach(XmlNode item in subNode.ChildNodes)
                {
                    To.Add(item.InnerText);
                }
            }

            //Load other Email elements
            subNode = node.SelectSingleNode("From");
            if (subNode != null)
                From = subNode.InnerText;

            subNode = node.SelectSingleNode("Subject");
            if (subNode != null)
                Subject = subNode.InnerText;

            subNode = node.SelectSingleNode("Body");
            if (subNode != null)
                Body = subNode.InnerText;
        }

        #endregion
    }
}
