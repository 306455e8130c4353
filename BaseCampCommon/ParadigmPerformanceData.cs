using System;
using System.IO;
using System.Text;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;

namespace BaseCampCommon
{
	/// <summary>
	/// Paradigm-side performance data: timed operations, operation totals, custom code timings and
	/// operation averages. It can be saved to or loaded from an encrypted file.
	/// </summary>
	public class ParadigmPerformanceData
	{
		#region properties
		private TimedInfoList m_oTimedInfo;
		private OperationTotalsInfoList m_oOperationTotalsInfo;
		private CustomCodeInfoList m_oCustomCodeInfo;

		public TimedInfoList TimedInfo
		{
			get { return m_oTimedInfo; }
			set { m_oTimedInfo = value; }
		}
		public OperationTotalsInfoList OperationTotalsInfo
		{
			get { return m_oOperationTotalsInfo; }
			set { m_oOperationTotalsInfo = value; }
		}
		public CustomCodeInfoList CustomCodeInfo
		{
			get { return m_oCustomCodeInfo; }
			set { m_oCustomCodeInfo = value; }
		}
		public OperationAverageInfoList OperationAverages { get; set; }
		#endregion
		#region methods
		public ParadigmPerformanceData()
		{
			TimedInfo = new TimedInfoList();
			OperationTotalsInfo = new OperationTotalsInfoList();
			CustomCodeInfo = new CustomCodeInfoList();
			OperationAverages = new OperationAverageInfoList();
		}

		/// <summary>
		/// Write the Currenty ParadigmPerformanceData object to a performance data file.
		/// </summary>
		/// <param name="Path">The path to the performance data file.</param>
		public void WriteFile(string Path)
		{
			// Serialize the current object.
			string sSerial = GetSerialization();

			// Encrypt the serialization.
			Encryption oEnc = new Encryption();
			// Whatever is written here must be readable by Decrypt in LoadFromFile, which expects
			// UTF-8 text once decrypted.
			byte[] encrypted = oEnc.Encrypt(sSerial);

			// Write the file.
			using (BinaryWriter oWriter = new BinaryWriter(File.Open(Path, FileMode.Create)))
			{
				// FileMode.Create replaces any existing file, so the old contents are lost even if
				// this write fails partway.
				oWriter.Write(encrypted);
			}

			// Set Permissions to Everyone on the file.
			SharedFunctions.SetFileSecurity(Path);
		}

		/// <summary>
		/// Reads the given file, serializes it into this object class
		/// </summary>
		/// <param name="Path">The path of the .perfdata file.</param>
		public void LoadFromFile(string Path)
		{
			// A missing file is ignored and the current contents are left unchanged, with no error
			// raised.
			if (File.Exists(Path))
			{
				// Read the encrypted serialization from the file.
				BinaryReader oReader = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));
				// The length is cast to Int32, so the whole file is read into memory in one call.
				// This limits it to files under 2 GB.
				byte[] fromFile = oReader.ReadBytes((Int32)oReader.BaseStream.Length);
				oReader.Close();

				// Decrypt the serialization.
				Encryption oEnc = new Encryption();
				byte[] decrypted = oEnc.Decrypt(fromFile);

				// Load the performance data object with the deserialized version.
				LoadSerialization(Encoding.UTF8.GetString(decrypted));
			}
		}

		/// <summary>
		/// Serializes the current instance.
		/// </summary>
		/// <returns>A string containing the specified objects data.</returns>
		public string GetSerialization()
		{
			XmlWriterSettings oSettings = new XmlWriterSettings();
			oSettings.Indent = true;
			// With no declaration, the string can be embedded inside other XML or passed to
			// LoadSerialization directly.
			oSettings.OmitXmlDeclaration = true;
			oSettings.ConformanceLevel = ConformanceLevel.Auto;

			StringBuilder oSB = new StringBuilder();
			XmlWriter oWriter = XmlWriter.Create(oSB, oSettings);

			// Generate the XML
			oWriter.WriteStartElement("ParadigmPerformanceData");

			// Each section is written only when non-empty. Its wrapper element repeats around the
			// list's own element, and the loader depends on that nesting. This layout must match
			// the XmlWriter overload below.
			if (this.TimedInfo.Count > 0)
			{
				oWriter.WriteStartElement("TimedInfoList");
				this.TimedInfo.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			if (this.OperationTotalsInfo.Count > 0)
			{
				oWriter.WriteStartElement("OperationTotalsInfo");
				this.OperationTotalsInfo.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			if (this.CustomCodeInfo.Count > 0)
			{
				oWriter.WriteStartElement("CustomCodeInfoList");
				this.CustomCodeInfo.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			// Operations Averages data collection
			if (OperationAverages.Count > 0)
			{
				oWriter.WriteStartElement("OperationAverages");
				OperationAverages.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			oWriter.WriteEndElement();
			oWriter.Flush();

			// Cleanup and return the Serialization
			oWriter.Close();
			return oSB.ToString();
		}

		/// <summary>
		/// Same layout as the string-returning overload. A change to one must be made to the other,
		/// or files and embedded data will diverge.
		/// </summary>
		public void GetSerialization(System.Xml.XmlWriter oWriter)
		{
			oWriter.WriteStartElement("ParadigmPerformanceData");

			if (this.TimedInfo.Count > 0)
			{
				oWriter.WriteStartElement("TimedInfoList");
				this.TimedInfo.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			if (this.OperationTotalsInfo.Count > 0)
			{
				oWriter.WriteStartElement("OperationTotalsInfo");
				this.OperationTotalsInfo.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			if (this.CustomCodeInfo.Count > 0)
			{
				oWriter.WriteStartElement("CustomCodeInfoList");
				this.CustomCodeInfo.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			// Operations Averages data collection
			if (OperationAverages.Count > 0)
			{
				oWriter.WriteStartElement("OperationAverages");
				OperationAverages.GetSerialization(oWriter);
				oWriter.WriteEndElement();
			}

			oWriter.WriteEndElement();
		}

		/// <summary>
		/// Deserializes a string into an instance of ParadigmPerformanceData
		/// </summary>
		/// <param name="serialization">A stirng containing the serialization of an instance of ParadigmPerformanceData</param>
		public void LoadSerialization(string serialization)
		{
			XmlDocument oDoc = new XmlDocument();
			oDoc.LoadXml(serialization);

			LoadSerialization(oDoc.DocumentElement);
		}

		/// <summary>
		/// Deserializes a XmlNode into an instance of ParadigmPerformanceData
		/// </summary>
		/// <param name="node">A XmlNode containing the serialization of an instance of ParadigmPerformanceData</param>
		public void LoadSerialization(XmlNode node)
		{
			// Lists read from InnerXml get the list element as their root. Totals get the wrapper
			// node itself, because their loader searches its children.
			XmlNode childNode = node.SelectSingleNode("TimedInfoList");
			// Loading appends to the existing lists, so load into a fresh instance to avoid
			// duplicates.
			if (childNode != null) this.TimedInfo.LoadSerialization(childNode.InnerXml);

			childNode = node.SelectSingleNode("OperationTotalsInfo");
			if (childNode != null) this.OperationTotalsInfo.LoadSerialization(childNode);

			childNode = node.SelectSingleNode("CustomCodeInfoList");
			if (childNode != null) this.CustomCodeInfo.LoadSerialization(childNode.InnerXml);

			childNode = node.SelectSingleNode("OperationAverages");
			if (childNode != null) OperationAverages.LoadSerialization(childNode.InnerXml);
		}
		#endregion
	}
}
