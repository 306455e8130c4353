/*
 * Serializes a list of OperationTotalsInfo items inside an OperationTotalsInfoList element, and
 * rebuilds them from a node that holds that element as a child.
 */
using System.Collections.Generic;
using System.Xml;

namespace BaseCampCommon
{
	public class OperationTotalsInfoList : List<OperationTotalsInfo>
	{
		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("OperationTotalsInfoList");
			foreach (OperationTotalsInfo oInfo in this)
			{
				oInfo.GetSerialization(oWriter);
			}

			oWriter.WriteEndElement();
		}

		/// <summary>
		/// rootNode is the enclosing wrapper, such as ParadigmPerformanceData's OperationTotalsInfo
		/// element, and the items of each matching child list are appended.
		/// </summary>
		public void LoadSerialization(XmlNode rootNode)
		{
			foreach (XmlNode node in rootNode.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element && node.Name == "OperationTotalsInfoList")
				{
					foreach (XmlNode oChildNode in node.ChildNodes)
					{
						OperationTotalsInfo oInfo = new OperationTotalsInfo();
						oInfo.LoadSerialization(oChildNode);
						Add(oInfo);
					}
				}
			}
		}
	}
}
