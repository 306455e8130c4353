using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace BaseCampCommon
{
	/// <summary>
	/// One timing: which operation and how long it took, in seconds.
	/// </summary>
	public class TimedInfo
	{
		private TimedInfoOperation m_eOperation;
		private double m_dDuration;

		public TimedInfoOperation Operation
		{
			get { return m_eOperation; }
			set { m_eOperation = value; }
		}
		public double Duration
		{
			get { return m_dDuration; }
			set { m_dDuration = value; }
		}

		public TimedInfo()
		{
			Operation = TimedInfoOperation.None;
			Duration = 0;
		}

		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("TimedInfo");
			// The operation is stored as its integer value, so the configurator types (10000 and
			// up) keep their numbers.
			oWriter.WriteElementString("Operation", ((int)Operation).ToString());
			oWriter.WriteElementString("Duration", Duration.ToString(CultureInfo.InvariantCulture));
			oWriter.WriteEndElement();
		}

		public void LoadSerialization(XmlNode node)
		{
			XmlNode childNode = node.SelectSingleNode("Operation");
			if (childNode != null)
				Operation = (TimedInfoOperation)Convert.ToInt32(childNode.InnerText);

			childNode = node.SelectSingleNode("Duration");
			if (childNode != null)
				Duration = Convert.ToDouble(childNode.InnerText, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// List written as a "TimedInfoList" element with one "TimedInfo" child per entry.
	/// </summary>
	public class TimedInfoList : List<TimedInfo>
	{
		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("TimedInfoList");
			foreach (TimedInfo oInfo in this)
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

			foreach (XmlNode oNode in oDoc.DocumentElement.ChildNodes)
			{
				TimedInfo oItem = new TimedInfo();
				oItem.LoadSerialization(oNode);
				Add(oItem);
			}
		}
	}
}
