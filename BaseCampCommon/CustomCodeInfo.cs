/*
 * Holds one record of an operation name, a duration and five free-text fields, and moves it to and
 * from XML. GetSerialization writes a CustomCodeInfo element with a child for each non-empty
 * string and for a positive Duration. LoadSerialization reads the same child names back, either
 * from a string or from an already parsed node. CustomCodeInfoList wraps its records in a
 * CustomCodeInfoList element and rebuilds itself by making one record per child of the root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace BaseCampCommon
{
	public class CustomCodeInfo
	{
		private string m_sOperation;
		
		public string Operation
		{
			get { return m_sOperation; }
			set { m_sOperation = value; }
		}

		private double m_dDuration;
		
		public double Duration
		{
			get { return m_dDuration; }
			set { m_dDuration = value; }
		}

		private string m_sAdditionalInfo01;
		
		public string AdditionalInfo01
		{
			get { return m_sAdditionalInfo01; }
			set { m_sAdditionalInfo01 = value; }
		}

		private string m_sAdditionalInfo02;
		
		public string AdditionalInfo02
		{
			get { return m_sAdditionalInfo02; }
			set { m_sAdditionalInfo02 = value; }
		}

		private string m_sAdditionalInfo03;
		
		public string AdditionalInfo03
		{
			get { return m_sAdditionalInfo03; }
			set { m_sAdditionalInfo03 = value; }
		}

		private string m_sAdditionalInfo04;
		
		public string AdditionalInfo04
		{
			get { return m_sAdditionalInfo04; }
			set { m_sAdditionalInfo04 = value; }
		}

		private string m_sAdditionalInfo05;
		
		public string AdditionalInfo05
		{
			get { return m_sAdditionalInfo05; }
			set { m_sAdditionalInfo05 = value; }
		}

		/// <summary>
		/// Empty strings and zero are the values the writer tests against, so a new instance
		/// serializes to a bare CustomCodeInfo element.
		/// </summary>
		public CustomCodeInfo()
		{
			Operation = string.Empty;
			Duration = 0;
			AdditionalInfo01 = string.Empty;
			AdditionalInfo02 = string.Empty;
			AdditionalInfo03 = string.Empty;
			AdditionalInfo04 = string.Empty;
			AdditionalInfo05 = string.Empty;
		}

		/// <summary>
		/// Serialize the entire object into XML.
		/// </summary>
		/// <param name="oWriter">XmlWriter</param>
		public void GetSerialization(XmlWriter oWriter)
		{
			// Empty strings are left out, and the loader keeps its current value for a missing
			// child, which on a fresh instance is the same empty string.
			oWriter.WriteStartElement("CustomCodeInfo");

			if (Operation != string.Empty)
			{
				oWriter.WriteStartElement("Operation");
				oWriter.WriteString(Operation);
				oWriter.WriteEndElement();
			}
			// Only a positive Duration is written, so 0 is left out and reads back as the
			// constructor's 0.
			if (Duration > 0)
			{
				oWriter.WriteStartElement("Duration");
				// The invariant culture writes 1.5 as "1.5" in every locale, which matches the
				// invariant parse in LoadSerialization.
				oWriter.WriteString(Duration.ToString(CultureInfo.InvariantCulture));
				oWriter.WriteEndElement();
			}
			if (AdditionalInfo01 != string.Empty)
			{
				oWriter.WriteStartElement("AdditionalInfo01");
				oWriter.WriteString(AdditionalInfo01);
				oWriter.WriteEndElement();
			}
			if (AdditionalInfo02 != string.Empty)
			{
				oWriter.WriteStartElement("AdditionalInfo02");
				oWriter.WriteString(AdditionalInfo02);
				oWriter.WriteEndElement();
			}
			if (AdditionalInfo03 != string.Empty)
			{
				oWriter.WriteStartElement("AdditionalInfo03");
				oWriter.WriteString(AdditionalInfo03);
				oWriter.WriteEndElement();
			}
			if (AdditionalInfo04 != string.Empty)
			{
				oWriter.WriteStartElement("AdditionalInfo04");
				oWriter.WriteString(AdditionalInfo04);
				oWriter.WriteEndElement();
			}
			if (AdditionalInfo05 != string.Empty)
			{
				oWriter.WriteStartElement("AdditionalInfo05");
				oWriter.WriteString(AdditionalInfo05);
				oWriter.WriteEndElement();
			}

			oWriter.WriteEndElement();
		}

		/// <summary>
		/// The string must be a whole XML document, and its root element, whatever its name, is
		/// passed to the node overload.
		/// </summary>
		public void LoadSerialization(string serialization)
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.LoadXml(serialization);

			LoadSerialization(oDoc.DocumentElement);
		}

		/// <summary>
		/// Each field is looked up by name as a direct child of node, in any order. A missing child
		/// leaves that field as it was, so loading into a used instance can mix old and new values.
		/// </summary>
		public void LoadSerialization(XmlNode node)
		{
			XmlNode childNode = node.SelectSingleNode("Operation");
			if (childNode != null)
				Operation = childNode.InnerText;

			childNode = node.SelectSingleNode("Duration");
			if (childNode != null)
				Duration = Convert.ToDouble(childNode.InnerText, CultureInfo.InvariantCulture);

			childNode = node.SelectSingleNode("AdditionalInfo01");
			if (childNode != null)
				AdditionalInfo01 = childNode.InnerText;

			childNode = node.SelectSingleNode("AdditionalInfo02");
			if (childNode != null)
				AdditionalInfo02 = childNode.InnerText;

			childNode = node.SelectSingleNode("AdditionalInfo03");
			if (childNode != null)
				AdditionalInfo03 = childNode.InnerText;

			childNode = node.SelectSingleNode("AdditionalInfo04");
			if (childNode != null)
				AdditionalInfo04 = childNode.InnerText;

			childNode = node.SelectSingleNode("AdditionalInfo05");
			if (childNode != null)
				AdditionalInfo05 = childNode.InnerText;
		}
	}

	/// <summary>
	/// Serializes as a CustomCodeInfoList element holding one CustomCodeInfo element per item, in
	/// list order.
	/// </summary>
	public class CustomCodeInfoList : List<CustomCodeInfo>
	{
		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("CustomCodeInfoList");
			foreach (CustomCodeInfo oInfo in this)
			{
				oInfo.GetSerialization(oWriter);
			}
			oWriter.WriteEndElement();
		}

        /// <summary>
        /// Items are appended and existing ones are kept. ParadigmPerformanceData passes the
        /// InnerXml of its own CustomCodeInfoList wrapper, which is the inner CustomCodeInfoList
        /// element that GetSerialization writes, so each child here is one CustomCodeInfo.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(sXML);

            XmlNode oDataTopNode = oDoc.DocumentElement;

            foreach (XmlNode oNode in oDataTopNode.ChildNodes)
            {
                CustomCodeInfo oItem = new CustomCodeInfo();
                oItem.LoadSerialization(oNode);
                Add(oItem);
            }
        }
	}
}
