/*
 * Pairs an operation name with its run count, and writes or reads that pair as one XML element
 * with Operation and Total children.
 */
using System;
using System.Xml;

namespace BaseCampCommon
{
	/// <summary>
	/// How many times one operation ran. Written as one "OperationTotalsInfo" element.
	/// </summary>
	public class OperationTotalsInfo
	{
		private string m_sOperation;
		private int m_iTotal;

		public string Operation
		{
			get { return m_sOperation; }
			set { m_sOperation = value; }
		}
		public int Total
		{
			get { return m_iTotal; }
			set { m_iTotal = value; }
		}

		public OperationTotalsInfo()
		{
			Operation = string.Empty;
			Total = 0;
		}

		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("OperationTotalsInfo");
			oWriter.WriteElementString("Operation", Operation);
			oWriter.WriteElementString("Total", Total.ToString());
			oWriter.WriteEndElement();
		}

		public void LoadSerialization(XmlNode node)
		{
			// A missing child keeps the current value. A Total that is not an integer makes
			// Convert.ToInt32 throw.
			XmlNode childNode = node.SelectSingleNode("Operation");
			if (childNode != null)
				Operation = childNode.InnerText;

			childNode = node.SelectSingleNode("Total");
			if (childNode != null)
				Total = Convert.ToInt32(childNode.InnerText);
		}
	}
}
