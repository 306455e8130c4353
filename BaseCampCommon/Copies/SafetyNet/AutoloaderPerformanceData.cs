/*
 * Gathers a run's performance records into one object. It is itself a list of download records,
 * and it also carries binary patch records, operation totals and an optional internal-user flag.
 * GetSerialization turns all of this into one XML string, with each record writing its own element
 * inside Children or BinaryPatchInfo. LoadSerialization reverses this by building a new record
 * from each child element. WriteFile and LoadFromFile pass that string through the Encryption
 * class and store the result as a binary file. Loading appends to whatever the instance already
 * holds.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CommunicatorClassLibrary;
using BaseCampOverridesLibrary;


namespace BaseCampCommon 
{
    public class AutoloaderPerformanceData : List<AutoloaderDownloadPerformanceData>
    {
        public bool? IsInternalUser;
        public OperationTotalsInfoList OperationTotals;
        public List<AutoloaderBinaryPatchPerformanceData> BinaryPatchPerformanceData;

        /// <summary>
        /// Both collections are created here so HasData and serialization can use them without null
        /// checks.
        /// </summary>
        public AutoloaderPerformanceData() : base()
        {
            OperationTotals = new OperationTotalsInfoList();
            BinaryPatchPerformanceData = new List<AutoloaderBinaryPatchPerformanceData>();
        }

        /// <summary>
        /// IsInternalUser alone does not count as data; only an entry in one of the three
        /// collections does.
        /// </summary>
        public bool HasData()
        {
            return (this.Count > 0 || this.BinaryPatchPerformanceData.Count > 0 || this.OperationTotals.Count > 0);
        }

        public void WriteFile(string Path)
        {
            //Encrypt the file
            Encryption encInst = new Encryption();
            // The XML string from GetSerialization is what gets encrypted; LoadFromFile reverses
            // this by decrypting and decoding the bytes as UTF-8.
            byte[] EncryptedBytes = encInst.Encrypt(this.GetSerialization());

            // FileMode.Create replaces any existing file at Path rather than appending to it.
            using (BinaryWriter bWriter = new BinaryWriter(File.Open(Path, FileMode.Create)))
            {
                bWriter.Write(EncryptedBytes);
            }
            //set security on the newly created file
            SharedFunctions.SetFileSecurity(Path);
        }

        /// <summary>
        /// Does nothing when the file is missing. Otherwise the whole file is read into memory,
        /// decrypted, decoded as UTF-8 text and parsed as XML, so a damaged file surfaces as an
        /// exception from decryption or parsing.
        /// </summary>
        public void LoadFromFile(string Path)
        {
            if (File.Exists(Path))
            {
                // FileShare.Read lets other readers open the file while this read is in progress.
                BinaryReader bReader = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));
                byte[] EncryptedBytes = bReader.ReadBytes((int)bReader.BaseStream.Length);

                bReader.Close();

                Encryption encInst = new Encryption();
                byte[] DecryptedBytes = encInst.Decrypt(EncryptedBytes);
                this.LoadSerialization(Encoding.UTF8.GetString(DecryptedBytes));
            }
        }

        /// <summary>
        /// Indentation and the omitted declaration give a bare, readable XML fragment. Close must
        /// run before ToString so buffered output reaches the StringBuilder.
        /// </summary>
        public string GetSerialization()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto; 

            StringBuilder sb = new StringBuilder();
            XmlWriter xmlWriter = XmlWriter.Create(sb, settings);

            GetSerialization(xmlWriter);

            xmlWriter.Flush();
            xmlWriter.Close();

            return sb.ToString();
        }

        public void GetSerialization(XmlWriter oWriter)
        {

            // The Children and BinaryPatchInfo wrappers are always written, even when empty, while
            // OperationTotalsInfo appears only when it has entries.
            oWriter.WriteStartElement("AutoloaderPerformanceDataList");
            
            if (IsInternalUser != null)
                oWriter.WriteAttributeString("IsInternalUser", IsInternalUser.ToString());

            oWriter.WriteStartElement("Children");
            foreach (AutoloaderDownloadPerformanceData aData in this)
            {
                aData.GetSerialization(oWriter);
            }
            oWriter.WriteEndElement();
            
            oWriter.WriteStartElement("BinaryPatchInfo");
            foreach (AutoloaderBinaryPatchPerformanceData bp in this.BinaryPatchPerformanceData)
            {
                bp.GetSerialization(oWriter);
            }
            oWriter.WriteEndElement();

            if (this.OperationTotals.Count > 0)
            {
                oWriter.WriteStartElement("OperationTotalsInfo");
                this.OperationTotals.GetSerialization(oWriter);
                oWriter.WriteEndElement();
            }

            oWriter.WriteEndElement();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.LoadXml(serialization);

            LoadSerialization(xdoc.DocumentElement);
        }

        public void LoadSerialization(XmlNode node)
        {
            foreach (XmlAttribute attrib in node.Attributes)
            {
                string value = attrib.Value;

                if (attrib.Name == "IsInternalUser")
                {
                    // bool.Parse accepts the "True"/"False" text written above in any case, and
                    // throws on anything else.
                    this.IsInternalUser = bool.Parse(value);
                }
            }

            XmlNode children = node.SelectSingleNode("Children");
            if (children != null)
            {
                // Every child node becomes a download record regardless of its element name.
                foreach (XmlNode childNode in children.ChildNodes)
                {
                    AutoloaderDownloadPerformanceData autoloaderData = new AutoloaderDownloadPerformanceData();
                    autoloaderData.LoadSerialization(childNode);
                    this.Add(autoloaderData);
                }
            }

            XmlNode binaryPatchChildren = node.SelectSingleNode("BinaryPatchInfo");
            if (binaryPatchChildren != null)
            {
                foreach (XmlNode childNode in binaryPatchChildren.ChildNodes)
                {
                    this.BinaryPatchPerformanceData.Add(new AutoloaderBinaryPatchPerformanceData(childNode));
                }
            }

            XmlNode operationTotals = node.SelectSingleNode("OperationTotalsInfo");
            if (operationTotals != null)
            {
                // The OperationTotalsInfo wrapper itself is passed, matching the writer, which had
                // OperationTotals write inside that wrapper.
                this.OperationTotals.LoadSerialization(operationTotals);
            }
        }
    }
}
