/*
 * Describes one installed app by name, user, version, GUID, user list and size in megabytes, and
 * converts it to and from XML. GetSerialization writes an InstalledParadigmApp element and hands
 * the user list to UserInfoList inside a UserInfoList wrapper. LoadSerialization reads the same
 * child names back, either from a string or from a parsed node. InstalledParadigmAppList writes
 * its items inside an InstalledParadigmAppList element and rebuilds itself with one item per child
 * of the root.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace BaseCampCommon
{
	public class InstalledParadigmApp
	{
		#region Properties

		private string m_sAppName;
		
		public string AppName
		{
			get { return m_sAppName; }
			set { m_sAppName = value; }
		}

		private string m_sUserName;

		public string UserName
		{
			get { return m_sUserName; }
			set { m_sUserName = value; }
		}

		private string m_sVersion;
		
		public string Version
		{
			get { return m_sVersion; }
			set { m_sVersion = value; }
		}

		private Guid m_gParadigmGuid;

		public Guid ParadigmGuid
		{
			get { return m_gParadigmGuid; }
			set { m_gParadigmGuid = value; }
		}

		private UserInfoList m_oUsersInfoList;

		public UserInfoList UserInfoList
		{
			get { return m_oUsersInfoList; }
			set { m_oUsersInfoList = value; }
		}

		public double SizeMB { get; set; }
		
		#endregion Properties

		#region Methods

		/// <summary>
		/// UserInfoList starts as an empty list so that the writer can read Count and the loader
		/// can fill it without null checks.
		/// </summary>
		public InstalledParadigmApp()
		{
			AppName = string.Empty;
			UserName = string.Empty;
			Version = string.Empty;
			ParadigmGuid = Guid.Empty;
			this.UserInfoList = new UserInfoList();
			SizeMB = 0;
		}

		/// <summary>
		/// Serialize the entire object into XML.
		/// </summary>
		/// <param name="oWriter">XmlWriter</param>
		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("InstalledParadigmApp");

			// AppName, UserName and Version are written even when empty, unlike the GUID and the
			// user list below, so their elements are always present.
			oWriter.WriteStartElement("AppName");
			oWriter.WriteString(AppName);
			oWriter.WriteEndElement();

			oWriter.WriteStartElement("UserName");
			oWriter.WriteString(UserName);
			oWriter.WriteEndElement();

			oWriter.WriteStartElement("Version");
			oWriter.WriteString(Version);
			oWriter.WriteEndElement();

			// Guid.Empty is left out, and the loader then keeps the constructor's Guid.Empty.
			if (ParadigmGuid != Guid.Empty)
			{
				oWriter.WriteStartElement("ParadigmGuid");
				oWriter.WriteString(ParadigmGuid.ToString());
				oWriter.WriteEndElement();
			}
			if (this.UserInfoList.Count > 0)
			{
				// The loader hands this wrapper's InnerXml to UserInfoList.LoadSerialization as a
				// string, so whatever UserInfoList writes here is what it reads back.
				oWriter.WriteStartElement("UserInfoList");
				this.UserInfoList.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			oWriter.WriteStartElement("SizeMB");
			// Both this write and the parse in the loader use the invariant culture, so 2.5 reads
			// back as 2.5 whatever the cultures of the writer and the reader.
			oWriter.WriteString(SizeMB.ToString(CultureInfo.InvariantCulture));
			oWriter.WriteEndElement();

			oWriter.WriteEndElement();
		}

		/// <summary>
		/// Deserializes a string into an instance of InstalledParadigmApp
		/// </summary>
		/// <param name="serialization">A stirng containing the serialization of an instance of InstalledParadigmApp</param>
		public void LoadSerialization(string serialization)
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.LoadXml(serialization);

			LoadSerialization(oDoc.DocumentElement);
		}

		/// <summary>
		/// Deserializes a XmlNode into an instance of InstalledParadigmApp
		/// </summary>
		/// <param name="node">A XmlNode containing the serialization of an instance of InstalledParadigmApp</param>
		public void LoadSerialization(XmlNode node)
		{
			// A missing child leaves its property unchanged, so a fresh instance keeps the
			// constructor defaults for it.
			XmlNode childNode = node.SelectSingleNode("AppName");
			if (childNode != null)
				AppName = childNode.InnerText;

			childNode = node.SelectSingleNode("UserName");
			if (childNode != null)
				UserName = childNode.InnerText;

			childNode = node.SelectSingleNode("Version");
			if (childNode != null)
				Version = childNode.InnerText;

			// new Guid reads back the hyphenated form that Guid.ToString() writes, and text in no
			// Guid format throws FormatException.
			childNode = node.SelectSingleNode("ParadigmGuid");
			if (childNode != null)
				ParadigmGuid = new Guid(childNode.InnerText);

			childNode = node.SelectSingleNode("UserInfoList");
			if (childNode != null)
				this.UserInfoList.LoadSerialization(childNode.InnerXml);

			childNode = node.SelectSingleNode("SizeMB");
			if (childNode != null)
				SizeMB = double.Parse(childNode.InnerText, CultureInfo.InvariantCulture);
		}
		
		#endregion Methods
	}
	
	public class InstalledParadigmAppList : List<InstalledParadigmApp>
	{
		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("InstalledParadigmAppList");
			foreach (InstalledParadigmApp oInfo in this)
			{
				oInfo.GetSerialization(oWriter);
			}
			oWriter.WriteEndElement();
		}

        /// <summary>
        /// Appends one InstalledParadigmApp per child of the root element, whatever the root's
        /// name, and keeps existing items.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(sXML);

            XmlNode oDataTopNode = oDoc.DocumentElement;

            foreach (XmlNode oNode in oDataTopNode.ChildNodes)
            {
                InstalledParadigmApp oItem = new InstalledParadigmApp();
                oItem.LoadSerialization(oNode);
                Add(oItem);
            }
        }
	}
}
