using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Linq;

namespace BaseCampCommon
{
    /// <summary>
    /// List of the basecamp required files.
    /// </summary>
    public class BaseCampIntegrationFileList : List<BaseCampIntegrationFile>
    {
        /// <summary>
        /// File name of the encrypted list of required files.
        /// </summary>
        public const string CONFIG_FILE = "IntegrationFiles.config.enc";

        /// <summary>
        /// Creates a full copy of the List.
        /// </summary>
        /// <returns></returns>
        public BaseCampIntegrationFileList Clone()
        {
            // Shallow copy: both lists hold the same file objects.
            BaseCampIntegrationFileList oList = new BaseCampIntegrationFileList();

            foreach (BaseCampIntegrationFile oFile in this)
            {
                oList.Add(oFile);
            }

            return oList;
        }

        /// <summary>
        /// Writes the file list out
        /// </summary>
        /// <param name="Path"></param>
        public void WriteConfig(string Path)
        {
            string sData = this.GetSerialization();

            // encrypt
            Encryption oEncryption = new Encryption();
            byte[] baEncryptedBytes = oEncryption.Encrypt(sData);
            
            // FileMode.Create replaces the old file in full before the new data is written.
            BinaryWriter bwData = new BinaryWriter(File.Open(Path, FileMode.Create));

            bwData.Write(baEncryptedBytes);
            bwData.Close();

            SharedFunctions.SetFileSecurity(Path);
        }

        /// <summary>
        /// Loads the data from the data file.
        /// </summary>
        /// <param name="Path">File path.</param>
        /// <remarks>This clears the current data and rebuilds it out of the file.</remarks>
        public void LoadFromConfig(string Path)
        {
            if (File.Exists(Path))
            {
                BinaryReader brRDR = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));

                // The cast to int limits the file to 2 GB.
                byte[] Data = brRDR.ReadBytes((int)brRDR.BaseStream.Length);

                brRDR.Close();

                Encryption oEncryption = new Encryption();
                byte[] baDecryptedBytes = oEncryption.Decrypt(Data);

                this.LoadSerialization(Encoding.UTF8.GetString(baDecryptedBytes));
            }
        }

        /// <summary>
        /// Gets the index to a file.
        /// </summary>
        /// <param name="FileName">File name.</param>
        /// <returns>Index number of item, if found, -1 if not found.</returns>
        public int FindFile(string FileName)
        {
            // Comparison is ordinal and case sensitive, and the first match wins if a name appears
            // more than once.
            for (int i = 0; i <= (this.Count - 1); i++)
            {
                if (this[i].FileName == FileName)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the serialiation of the object
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            XmlWriterSettings Settings = null;
            StringBuilder sbXML = null;
            XmlWriter writer = null;

            Settings = new XmlWriterSettings();
            Settings.Indent = true;
            Settings.OmitXmlDeclaration = true;
            Settings.ConformanceLevel = ConformanceLevel.Auto;

            sbXML = new StringBuilder(string.Empty);
            writer = XmlWriter.Create(sbXML, Settings);

            // Write the element body 
            writer.WriteStartElement("BaseCampIntegrationFileList");

            foreach (BaseCampIntegrationFile oFile in this)
            {
                // the writeraw will put the appropiate xml/can handle null items.
                writer.WriteRaw(oFile.GetSerialization());
            }

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();

            return sbXML.ToString();
        }

        /// <summary>
        /// Loads data into object from serialized XML.
        /// </summary>
        /// <param name="sXML">Serialized XML String</param>
        public void LoadSerialization(string sXML)
        {
            XmlDocument xd = new XmlDocument();

            xd.LoadXml(sXML);

            XmlElement xeElem = xd.DocumentElement;

            // Unlike BaseCampFileList, loading clears this list first, so loading again replaces
            // rather than appends.
            this.Clear();

            // Each child node must be a BaseCampIntegrationFile element; whitespace is not kept by
            // XmlDocument's default loading, so only elements are read.
            foreach (XmlNode n in xeElem.ChildNodes)
            {
                BaseCampIntegrationFile oFile = new BaseCampIntegrationFile();
                oFile.LoadSerialization(n);
                this.Add(oFile);
            }
        }
    }
}
