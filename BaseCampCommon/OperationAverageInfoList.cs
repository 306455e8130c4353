/*
 * Records an average duration and a run count per operation and serializes them as XML. The list
 * writes a wrapper element around each entry's own element. Its loader parses that wrapper from a
 * string and rebuilds one entry per child.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace BaseCampCommon
{
	/// <summary>
	/// The average duration of one operation over a number of runs.
	/// </summary>
	public class OperationAverageInfo
	{
		private TimedInfoOperation m_eOperation;
		private double m_dAverage;
		private int m_iCount;

		public TimedInfoOperation Operation
		{
			get { return m_eOperation; }
			set { m_eOperation = value; }
		}
		public double Average
		{
			get { return m_dAverage; }
			set { m_dAverage = value; }
		}
		public int Count
		{
			get { return m_iCount; }
			set { m_iCount = value; }
		}

		public OperationAverageInfo()
		{
			Operation = TimedInfoOperation.None;
			Average = 0;
			Count = 0;
		}

		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("OperationAverageInfo");
			// The operation is stored as its integer value, so renumbering TimedInfoOperation
			// members changes how saved data reads back.
			oWriter.WriteElementString("Operation", ((int)Operation).ToString());
			// Invariant culture keeps the decimal point fixed, so 1.5 stays "1.5" even where the
			// local format is "1,5". Loading parses with the same culture.
			oWriter.WriteElementString("Average", Average.ToString(CultureInfo.InvariantCulture));
			oWriter.WriteElementString("Count", Count.ToString());
			oWriter.WriteEndElement();
		}

		public void LoadSerialization(XmlNode node)
		{
			// Missing children keep their current values. Any integer casts to the enum, even one
			// with no named member.
			XmlNode childNode = node.SelectSingleNode("Operation");
			if (childNode != null)
				Operation = (TimedInfoOperation)Convert.ToInt32(childNode.InnerText);

			childNode = node.SelectSingleNode("Average");
			if (childNode != null)
				Average = Convert.ToDouble(childNode.InnerText, CultureInfo.InvariantCulture);

			childNode = node.SelectSingleNode("Count");
			if (childNode != null)
				Count = Convert.ToInt32(childNode.InnerText);
		}
	}

	/// <summary>
	/// List written as an "OperationAverageInfoList" element with one "OperationAverageInfo" child
	/// per entry.
	/// </summary>
	public class OperationAverageInfoList : List<OperationAverageInfo>
	{
		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("OperationAverageInfoList");
			foreach (OperationAverageInfo oInfo in this)
			{
				oInfo.GetSerialization(oWriter);
			}
			oWriter.WriteEndElement();
		}

		/// <summary>
		/// Expects the XML of the list element itself, as one root. Entries are appended.
		/// </summary>
		public void LoadSerialization(string sXML)
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.LoadXml(sXML);

			// Every child node becomes an entry and its name is not checked. A child without the
			// expected elements yields an entry with default values.
			foreach (XmlNode oNode in oDoc.DocumentElement.ChildNodes)
			{
				OperationAverageInfo oItem = new OperationAverageInfo();
				oItem.LoadSerialization(oNode);
				Add(oItem);
			}
		}
	}
}
