/*
 * Collects autoloader download records as list entries, together with binary patch records,
 * operation totals and an optional internal user flag. WriteFile serializes everything to one XML
 * string, passes it to Encryption.Encrypt and writes the resulting bytes to a file. LoadFromFile
 * reads the bytes, decrypts them and hands the text to LoadSerialization, which appends the parsed
 * records to this instance. Each record type writes and reads its own element, and this class adds
 * the Children, BinaryPatchInfo and OperationTotalsInfo wrappers around them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BaseCampCommon
{
    public class AutoloaderPerformanceData : List<AutoloaderDownloadPerformanceData>
    {
		public bool? IsInternalUser;
		public OperationTotalsInfoList OperationTotals;
		public List<AutoloaderBinaryPatchPerformanceData> BinaryPatchPerformanceData;

		public AutoloaderPerformanceData()
		{
            OperationTotals = new OperationTotalsInfoList();
            BinaryPatchPerformanceData = new List<AutoloaderBinaryPatchPerformanceData>();
		}

		/// <summary>
		/// True when any of the three collections has at least one entry; IsInternalUser alone does
		/// not count.
		/// </summary>
		public bool HasData()
		{
			return (this.Count > 0 || BinaryPatchPerformanceData.Count > 0 || OperationTotals.Count > 0) ? true : false;
		}

		/// <summary>
		/// FileMode.Create replaces any existing file. SetFileSecurity is called only after the
		/// writer is closed, so it acts on the finished file.
		/// </summary>
		public void WriteFile(string Path)
		{
			string myData = GetSerialization();

			Encryption en = new Encryption();
			byte[] bits = en.Encrypt(myData);

			// Write to file.
			BinaryWriter bw = new BinaryWriter(File.Open(Path, FileMode.Create));
			bw.Write(bits);
			bw.Close();

            SharedFunctions.SetFileSecurity(Path);
		}

        public void LoadFromFile(string Path)
        {
            if (File.Exists(Path))
            {
                // The file is opened read-only with FileShare.Read, so other readers are not
                // blocked; the whole stream is read in one call, with its length cast to int.
                BinaryReader br = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));
                byte[] encrypted = br.ReadBytes((int)br.BaseStream.Length);
                br.Close();

                Encryption en = new Encryption();
                byte[] bytes = en.Decrypt(encrypted);

                // The decrypted bytes are decoded as UTF-8 before being parsed as XML.
                // Loaded entries are appended to whatever this instance already holds.
                LoadSerialization(Encoding.UTF8.GetString(bytes));
            }
        }

        public string GetSerialization()
        {
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Indent = true;
            ws.OmitXmlDeclaration = true;
            // With OmitXmlDeclaration the string has no XML declaration line, and
            // ConformanceLevel.Auto lets the writer decide the conformance level from what is
            // written.
            ws.ConformanceLevel = System.Xml.ConformanceLevel.Auto;
            StringBuilder str = new StringBuilder();
            XmlWriter xmlTextWriter = XmlWriter.Create(str, ws);
            GetSerialization(xmlTextWriter);
            xmlTextWriter.Flush();
            xmlTextWriter.Close();
            return str.ToString();
        }

        public void GetSerialization(XmlWriter oWriter)
        {
            oWriter.WriteStartElement("AutoloaderPerformanceDataList");

            // Attributes must be written before any child element, so this comes right after the
            // start tag. The value is the bool's ToString, True or False, which Boolean.Parse
            // reads back.
            if (IsInternalUser != null) oWriter.WriteAttributeString("IsInternalUser", IsInternalUser.ToString());

            // Children and BinaryPatchInfo are written even when empty, while OperationTotalsInfo
            // appears only when there are totals.
            oWriter.WriteStartElement("Children");
            foreach (AutoloaderDownloadPerformanceData a in this)
            {
                a.GetSerialization(oWriter);
            }
            oWriter.WriteEndElement();

            oWriter.WriteStartElement("BinaryPatchInfo");
            foreach (AutoloaderBinaryPatchPerformanceData a in this.BinaryPatchPerformanceData)
            {
                a.GetSerialization(oWriter);
            }
            oWriter.WriteEndElement();

            if (OperationTotals.Count > 0)
            {
                oWriter.WriteStartElement("OperationTotalsInfo");
                OperationTotals.GetSerialization(oWriter);
                oWriter.WriteEndElement();
            }

            oWriter.WriteEndElement();
        }

		public void LoadSerialization(string serialization)
		{
			XmlDocument docXml = new XmlDocument();
            docXml.XmlResolver = null;
            docXml.LoadXml(serialization);

            LoadSerialization(docXml.DocumentElement);
		}

		public void LoadSerialization(XmlNode node)
		{
			XmlNode child;

            // Unknown attributes are ignored; an IsInternalUser value that is not a boolean makes
            // Boolean.Parse throw.
            foreach (XmlAttribute attribute in node.Attributes)
            {
                string value = attribute.Value;

                switch (attribute.Name)
                {
                    case "IsInternalUser":
                        IsInternalUser = Boolean.Parse(value);
                        break;
                }
            }

			child = node.SelectSingleNode("Children");
			if (child != null)
			{
				// Every child node becomes one entry. XmlDocument drops insignificant whitespace
				// by default, so the indentation written by GetSerialization adds no extra
				// entries.
				foreach (XmlNode c in child.ChildNodes)
				{
					AutoloaderDownloadPerformanceData a = new AutoloaderDownloadPerformanceData();
					a.LoadSerialization(c);
					this.Add(a);
				}
			}

			child = node.SelectSingleNode("BinaryPatchInfo");
			if (child != null)
			{
				foreach (XmlNode c in child.ChildNodes)
				{
					// Each binary patch record is built by its XmlNode constructor, which starts
					// from defaults.
					this.BinaryPatchPerformanceData.Add(new AutoloaderBinaryPatchPerformanceData(c));
				}
			}

			child = node.SelectSingleNode("OperationTotalsInfo");
			if (child != null)
			{
				OperationTotals.LoadSerialization(child);
			}
		}
    }
}
