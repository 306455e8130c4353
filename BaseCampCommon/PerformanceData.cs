/*
 * Collects one performance snapshot: a user GUID, a collection time, a name, a version, a GUID and
 * four nested data sets for the autoloader, configurator, paradigm and integration parts.
 * GetSerialization writes a PerformanceData element. It leaves out scalars that still hold their
 * defaults and leaves out the autoloader set when HasData() is false, but it always writes the
 * other three sets in their own wrappers. LoadSerialization reads the same names back and hands
 * each nested set the inner XML of its wrapper as a string.
 */
using System;
using System.Xml;
using System.Globalization;

namespace BaseCampCommon
{
	public class PerformanceData
	{
		#region Properties

		private Guid m_gUserID;

		public Guid UserID
		{
			get { return m_gUserID; }
			set { m_gUserID = value; }
		}

		private DateTime m_dtFileDate;
		/// <summary>
		/// The Date/Time when this data was collected.
		/// </summary>
		public DateTime FileDate
		{
			get { return m_dtFileDate; }
			set { m_dtFileDate = value; }
		}

		private string m_sParadigmName;

		public string ParadigmName
		{
			get { return m_sParadigmName; }
			set { m_sParadigmName = value; }
		}

		private string m_sParadigmVersion;
		
		public string ParadigmVersion
		{
			get { return m_sParadigmVersion; }
			set { m_sParadigmVersion = value; }
		}

		private AutoloaderPerformanceData m_oAutoloaderPerformanceData;

		public AutoloaderPerformanceData AutoloaderPerformanceData
		{
			get { return m_oAutoloaderPerformanceData; }
			set { m_oAutoloaderPerformanceData = value; }
		}

		public ConfiguratorPerformanceData ConfiguratorPerformanceData { get; set; }

		private ParadigmPerformanceData m_oParadigmPerformanceData;

		public ParadigmPerformanceData ParadigmPerformanceData
		{
			get { return m_oParadigmPerformanceData; }
			set { m_oParadigmPerformanceData = value; }
		}

		public IntegrationPerformanceData IntegrationPerformanceData { get; set; }

		private Guid m_gParadigmGuid;

		public Guid ParadigmGuid
		{
			get { return m_gParadigmGuid; }
			set { m_gParadigmGuid = value; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// All nested objects are created here so the writer and loader can call into them without
		/// null checks. Guid.Empty, DateTime.MinValue and empty strings mark a value as unset for
		/// the writer.
		/// </summary>
		public PerformanceData()
		{
			UserID = Guid.Empty;
			FileDate = DateTime.MinValue;
			ParadigmName = string.Empty;
			ParadigmVersion = string.Empty;
			this.AutoloaderPerformanceData = new AutoloaderPerformanceData();
			this.ConfiguratorPerformanceData = new ConfiguratorPerformanceData();
			this.ParadigmPerformanceData = new ParadigmPerformanceData();
			this.IntegrationPerformanceData = new IntegrationPerformanceData();
			ParadigmGuid = Guid.Empty;
		}

		/// <summary>
		/// Serialize the entire object into XML.
		/// </summary>
		/// <param name="oWriter">XmlWriter</param>
		public void GetSerialization(XmlWriter oWriter)
		{
			oWriter.WriteStartElement("PerformanceData");

			if (UserID != Guid.Empty)
			{
				oWriter.WriteStartElement("UserID");
				oWriter.WriteString(UserID.ToString());
				oWriter.WriteEndElement();
			}
			if (FileDate != DateTime.MinValue)
			{
				oWriter.WriteStartElement("FileDate");
				// The invariant general format writes MM/dd/yyyy HH:mm:ss, so only whole seconds
				// survive, the DateTimeKind is not written, and Convert.ToDateTime with the same
				// culture reads the value back in any locale.
				oWriter.WriteString(FileDate.ToString(CultureInfo.InvariantCulture));
				oWriter.WriteEndElement();
			}
			if (ParadigmName != string.Empty)
			{
				oWriter.WriteStartElement("ParadigmName");
				oWriter.WriteString(ParadigmName);
				oWriter.WriteEndElement();
			}
			if (ParadigmVersion != string.Empty)
			{
				oWriter.WriteStartElement("ParadigmVersion");
				oWriter.WriteString(ParadigmVersion);
				oWriter.WriteEndElement();
			}
			// Only the autoloader set is checked with HasData(). When it is left out, the loader
			// keeps the instance made in the constructor.
			if (this.AutoloaderPerformanceData.HasData())
			{
				oWriter.WriteStartElement("AutoloaderPerformanceData");
				this.AutoloaderPerformanceData.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}
			oWriter.WriteStartElement("ConfiguratorPerformanceData");
			this.ConfiguratorPerformanceData.GetSerialization(oWriter);
			oWriter.WriteEndElement();
			// ParadigmPerformanceData writes its own ParadigmPerformanceData element inside this
			// wrapper, so the name appears twice. The loader passes the wrapper's InnerXml, which
			// is that inner element, and it becomes the root that
			// ParadigmPerformanceData.LoadSerialization(string) parses.
			oWriter.WriteStartElement("ParadigmPerformanceData");
			this.ParadigmPerformanceData.GetSerialization(oWriter);
			oWriter.WriteEndElement();
			oWriter.WriteStartElement("IntegrationPerformanceData");
			this.IntegrationPerformanceData.GetSerialization(oWriter);
			oWriter.WriteEndElement();
			if (ParadigmGuid != Guid.Empty)
			{
				oWriter.WriteStartElement("ParadigmGuid");
				oWriter.WriteString(ParadigmGuid.ToString());
				oWriter.WriteEndElement();
			}

			oWriter.WriteEndElement();
		}

		/// <summary>
		/// Deserializes a string into an instance of PerformanceData
		/// </summary>
		/// <param name="serialization">A stirng containing the serialization of an instance of PerformanceData</param>
		public void LoadSerialization(string serialization)
		{
			// The root element's name is not checked; only its children are read, by name.
			XmlDocument oDoc = new XmlDocument();
			oDoc.LoadXml(serialization);

			LoadSerialization(oDoc.DocumentElement);
		}

		/// <summary>
		/// Deserializes a XmlNode into an instance of PerformanceData
		/// </summary>
		/// <param name="node">A XmlNode containing the serialization of an instance of PerformanceData</param>
		public void LoadSerialization(XmlNode node)
		{
			// Each lookup takes only a direct child of node, and a missing child leaves that
			// property unchanged.
			XmlNode childNode = node.SelectSingleNode("UserID");
			if (childNode != null)
				UserID = new Guid(childNode.InnerText);

			childNode = node.SelectSingleNode("FileDate");
			// Convert.ToDateTime with the invariant culture throws FormatException on text it
			// cannot parse.
			if (childNode != null)
				FileDate = Convert.ToDateTime(childNode.InnerText, CultureInfo.InvariantCulture);

			childNode = node.SelectSingleNode("ParadigmName");
			if (childNode != null)
				ParadigmName = childNode.InnerText;

			childNode = node.SelectSingleNode("ParadigmVersion");
			if (childNode != null)
				ParadigmVersion = childNode.InnerText;

			// The nested loaders take strings, so each wrapper's InnerXml is parsed again as its
			// own document and must hold a single root element.
			childNode = node.SelectSingleNode("AutoloaderPerformanceData");
			if (childNode != null)
				this.AutoloaderPerformanceData.LoadSerialization(childNode.InnerXml);

			childNode = node.SelectSingleNode("ConfiguratorPerformanceData");
			if (childNode != null)
				this.ConfiguratorPerformanceData.LoadSerialization(childNode.InnerXml);

			childNode = node.SelectSingleNode("ParadigmPerformanceData");
			if (childNode != null)
				this.ParadigmPerformanceData.LoadSerialization(childNode.InnerXml);

			childNode = node.SelectSingleNode("IntegrationPerformanceData");
			if (childNode != null)
				this.IntegrationPerformanceData.LoadSerialization(childNode.InnerXml);

			childNode = node.SelectSingleNode("ParadigmGuid");
			if (childNode != null)
				ParadigmGuid = new Guid(childNode.InnerText);
		}

		#endregion Methods
	}
}
