/*
 * Holds one email message (recipients, sender, subject, body) with a tracking guid and a count of
 * send attempts, and converts it to and from a small XML form. Every constructor runs InitVars
 * first, so To is always a list and each new message gets a fresh ID. GetSerialization writes the
 * ID and attempt count every time, and writes the other fields only when they have content.
 * LoadSerialization reads that same element layout back, so both sides must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace BaseCampCommon
{
    public class EmailData
    {
        /// <summary>
        /// Default constructor, initializes all important variables
        /// </summary>
        public EmailData()
        {
            InitVars();
        }
        /// <summary>
        /// Constructor that takes in the needed data for email
        /// </summary>
        /// <param name="to">Full email address to send to.</param>
        /// <param name="from">Full email address of from.</param>
        /// <param name="subject">Email subject line</param>
        /// <param name="body">Email body</param>
        public EmailData(string to, string from, string subject, string body)
        {
            // InitVars must run first because it creates the To list that the next line adds to.
            InitVars();
            this.To.Add(to);
            this.From = from;
            this.Subject = subject;
            this.Body = body;
        }
        /// <summary>
        /// Constructor that takes in the needed data for email
        /// </summary>
        /// <param name="to">Full email addresses to send to.</param>
        /// <param name="from">Full email address of from.</param>
        /// <param name="subject">Email subject line</param>
        /// <param name="body">Email body</param>
        public EmailData(List<string> to, string from, string subject, string body)
        {
            InitVars();
            // AddRange copies the entries into this message's own list, so the caller's list can
            // change later without affecting it; to must not be null.
            this.To.AddRange(to);
            this.From = from;
            this.Subject = subject;
            this.Body = body;
        }
        /// <summary>
        /// Unique ID for tracking purposes
        /// </summary>
        public Guid ID { get; set; }
        /// <summary>
        /// List of email address to send to
        /// </summary>
        public List<string> To { get; set; }
        /// <summary>
        /// Who the email is from
        /// </summary>
        public string From { get; set; }
        /// <summary>
        /// The email's subject line
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// The email message itself
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// For keeping track of the number of times the email has 
        /// attempted to be sent
        /// </summary>
        public int NumberOfSendAttempts { get; set; }
        /// <summary>
        /// Initial Constructor Values
        /// </summary>
        private void InitVars()
        {
            // Called by every constructor, so a new message starts with an empty list, a fresh
            // random ID and zero attempts.
            this.To = new List<string>();
            this.ID = Guid.NewGuid();
            this.NumberOfSendAttempts = 0;
        }
        /// <summary>
        /// Gets the serialized output that should be saved in THIS CURRENT format 
        /// OR it will fail to load.
        /// </summary>
        /// <returns>Returns a serialized string based on the values in this class</returns>
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            // The writer appends into sb, and sb is only read after the writer is flushed and
            // closed.
            XmlWriter xmlWriter = XmlWriter.Create(sb);

            // Produces, for example,
            // <EmailData><ID>guid</ID><NumberOfSendAttempts>0</NumberOfSendAttempts><ToList><To>a@x</To></ToList><From>...</From>...</EmailData>.
            xmlWriter.WriteStartElement("EmailData");
            xmlWriter.WriteStartElement("ID");
            xmlWriter.WriteString(this.ID.ToString());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("NumberOfSendAttempts");
            xmlWriter.WriteString(NumberOfSendAttempts.ToString());
            xmlWriter.WriteEndElement();

            // The ToList element is left out entirely when there are no recipients, and
            // LoadSerialization then adds none.
            if (To.Count > 0)
            {
                xmlWriter.WriteStartElement("ToList");
                foreach (string to in this.To)
                {
                    xmlWriter.WriteStartElement("To");
                    xmlWriter.WriteString(to);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }

            // Null or empty From, Subject and Body are left out, so after loading into a new
            // object those fields stay null.
            if (!string.IsNullOrEmpty(this.From))
            {
                xmlWriter.WriteStartElement("From");
                xmlWriter.WriteString(this.From);
                xmlWriter.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(this.Subject))
            {
                xmlWriter.WriteStartElement("Subject");
                xmlWriter.WriteString(this.Subject);
                xmlWriter.WriteEndElement();
            }

            if (!string.IsNullOrEmpty(this.Body))
            {
                xmlWriter.WriteStartElement("Body");
                xmlWriter.WriteString(this.Body);
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
            // Flush and Close push any buffered output into sb; reading sb before this could
            // return incomplete XML.
            xmlWriter.Flush();
            xmlWriter.Close();

            return sb.ToString();
        }
        /// <summary>
        /// Open up the serialization and pull out the values
        /// </summary>
        /// <param name="serialization">Serialized code</param>
        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document's external references are not fetched while the
            // string is parsed.
            doc.XmlResolver = null;
            doc.LoadXml(serialization);
            // Only the root element is passed on; the node overload looks for the fields as its
            // direct children.
            LoadSerialization(doc.DocumentElement);
        }
        /// <summary>
        /// Open up the serialization and pull out the values
        /// </summary>
        /// <param name="node">XmlNode containing Serialization Data</param>
        public void LoadSerialization(XmlNode node)
        {
            // A missing element leaves the current value unchanged, so the ID created by the
            // constructor is kept when the XML has none. A malformed guid or number makes the
            // parse throw.
            XmlNode xmlNode = node.SelectSingleNode("ID");
            if (xmlNode != null)
                ID = new Guid(xmlNode.InnerText);

            xmlNode = node.SelectSingleNode("NumberOfSendAttempts");
            if(xmlNode != null)
                NumberOfSendAttempts = int.Parse(xmlNode.InnerText);

            xmlNode = node.SelectSingleNode("ToList");
            if (xmlNode != null)
            {
                // Every child of ToList is read, whatever its element name.
                foreach (XmlNode toNode in xmlNode.ChildNodes)
                {
                    // Recipients are added to the existing list rather than replacing it, so
                    // loading into a message that already has recipients keeps them and may add
                    // duplicates.
                    this.To.Add(toNode.InnerText);
                }
            }

            xmlNode = node.SelectSingleNode("From");
            if (xmlNode != null)
                From = xmlNode.InnerText;

            xmlNode = node.SelectSingleNode("Subject");
            if (xmlNode != null)
                Subject = xmlNode.InnerText;

            xmlNode = node.SelectSingleNode("Body");
            if (xmlNode != null)
                Body = xmlNode.InnerText;
        }
    }
}
