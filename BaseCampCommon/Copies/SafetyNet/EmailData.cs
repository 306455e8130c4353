/*
 * Holds one email message with an ID and a send-attempt count, and converts it to and from a small
 * XML form. Every constructor first calls InitVars, so each instance starts with a new Guid, an
 * empty recipient list and zero attempts. GetSerialization writes the XML to a string. Either
 * LoadSerialization overload reads it back into an existing instance; the string overload parses a
 * document and passes its root element on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace BaseCampCommon
{
	public class EmailData
	{
		#region properties
		public Guid ID { get; set; }

		public List<string> To { get; set; }

		public string From { get; set; }

		public string Subject { get; set; }

		public string Body { get; set; }

		public int NumberOfSendAttempts { get; set; }

		/// <summary>
		/// Gives every constructor the same start: a new random ID, an empty To list so Add and
		/// AddRange never meet null, and zero attempts.
		/// </summary>
		private void InitVars()
		{
			To = new List<string>();
			this.ID = Guid.NewGuid();
			this.NumberOfSendAttempts = 0;
		}
		#endregion

		#region constructor
		public EmailData()
		{
			this.InitVars();
		}

		public EmailData(string to, string from, string subject, string body)
		{
			this.InitVars();
			this.To.Add(to);
			this.From = from;
			this.Subject = subject;
			this.Body = body;
		}

		public EmailData(List<string> to, string from, string subject, string body)
		{
			this.InitVars();
			this.To.AddRange(to);
			this.From = from;
			this.Subject = subject;
			this.Body = body;
		}
		#endregion

		#region Serialization
		public string GetSerialization()
		{
			StringBuilder sb = new StringBuilder();
			XmlWriter writer = System.Xml.XmlWriter.Create(sb);

			writer.WriteStartElement("EmailData");

			writer.WriteStartElement("ID");
			writer.WriteString(ID.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("NumberOfSendAttempts");
			writer.WriteString(this.NumberOfSendAttempts.ToString());
			writer.WriteEndElement();

			// ID and the attempt count are always written, but recipients and each text field
			// appear only when non-empty. An empty From therefore reads back as whatever the
			// target already holds, such as null on a new instance.
			if (this.To.Count > 0)
			{
				writer.WriteStartElement("ToList");
				foreach (string t in this.To)
				{
					writer.WriteStartElement("To");
					writer.WriteString(t);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			if (!String.IsNullOrEmpty(this.From))
			{
				writer.WriteStartElement("From");
				writer.WriteString(this.From);
				writer.WriteEndElement();
			}

			if (!String.IsNullOrEmpty(this.Subject))
			{
				writer.WriteStartElement("Subject");
				writer.WriteString(this.Subject);
				writer.WriteEndElement();
			}

			if (!String.IsNullOrEmpty(this.Body))
			{
				writer.WriteStartElement("Body");
				writer.WriteString(this.Body);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
			writer.Flush();
			// The writer is flushed and closed before the builder is read, so all buffered output
			// and end tags are in the returned string.
			writer.Close();

			return sb.ToString();
		}

		public void LoadSerialization(string serialization)
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver keeps parsing from fetching external DTDs or entities.
			doc.XmlResolver = null;
			doc.LoadXml(serialization);
			LoadSerialization(doc.DocumentElement);
		}

		/// <summary>
		/// Each element is looked up as a direct child of node, and a missing one leaves its
		/// property unchanged. Malformed ID or count text makes the Guid constructor or int.Parse
		/// throw.
		/// </summary>
		public void LoadSerialization(XmlNode node)
		{
			XmlNode n = node.SelectSingleNode("ID");
			if (n != null)
			{
				this.ID = new Guid(n.InnerText);
			}

			n = node.SelectSingleNode("NumberOfSendAttempts");
			if (n != null)
			{
				this.NumberOfSendAttempts = int.Parse(n.InnerText);
			}

			n = node.SelectSingleNode("ToList");
			if (n != null)
			{
				// Recipients are added to the current list rather than replacing it, and every
				// child's text is taken whatever its element name.
				foreach (XmlNode toNode in n.ChildNodes)
				{
					this.To.Add(toNode.InnerText);
				}
			}

			n = node.SelectSingleNode("From");
			if (n != null)
			{
				this.From = n.InnerText;
			}

			n = node.SelectSingleNode("Subject");
			if (n != null)
			{
				this.Subject = n.InnerText;
			}

			n = node.SelectSingleNode("Body");
			if (n != null)
			{
				this.Body = n.InnerText;
			}
		}

		#endregion
	}

}
