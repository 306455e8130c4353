/*
 * Holds two lists of integration timing figures and moves them to and from XML, optionally through
 * an encrypted file. LoadFromFile decrypts the file and hands the text to LoadSerialization, which
 * finds each list's wrapper element under the root. GetSerialization writes the same wrappers into
 * a writer the caller owns, and leaves out any list that is empty.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace BaseCampCommon
{
    /// <summary>
    /// Integration framework timings, read from an encrypted IntegrationMetrics_ file. Same layout
    /// as ConfiguratorPerformanceData under its own root element.
    /// </summary>
    public class IntegrationPerformanceData
    {
        public TimedInfoList TimedInfo { get; set; }
        public OperationTotalsInfoList OperationTotalsInfo { get; set; }

        /// <summary>
        /// Both lists start empty, so serialization can read Count without null checks.
        /// </summary>
        public IntegrationPerformanceData()
        {
            this.TimedInfo = new TimedInfoList();
            this.OperationTotalsInfo = new OperationTotalsInfoList();
        }

        /// <summary>
        /// A missing file leaves the lists unchanged.
        /// </summary>
        public void LoadFromFile(string Path)
        {
            if (File.Exists(Path))
            {
                // The whole file is read into memory and decrypted before any XML is parsed.
                // Exceptions from decrypting or parsing are not caught here.
                BinaryReader binReader = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));
                byte[] encrypted = binReader.ReadBytes((int)binReader.BaseStream.Length);
                binReader.Close();

                Encryption encryption = new Encryption();
                byte[] decrypted = encryption.Decrypt(encrypted);

                this.LoadSerialization(Encoding.UTF8.GetString(decrypted));
            }
        }

        public void GetSerialization(XmlWriter oWriter)
        {
            oWriter.WriteStartElement("IntegrationPerformanceData");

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

            oWriter.WriteEndElement();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(serialization);

            // The root's name is not checked. The timing list receives the wrapper's inner XML as
            // text, while the totals list receives the wrapper node itself, matching what each
            // list's LoadSerialization accepts.
            XmlNode foundValue = xmlDoc.DocumentElement.SelectSingleNode("TimedInfoList");
            if (foundValue != null)
                this.TimedInfo.LoadSerialization(foundValue.InnerXml);

            foundValue = xmlDoc.DocumentElement.SelectSingleNode("OperationTotalsInfo");
            if (foundValue != null)
                this.OperationTotalsInfo.LoadSerialization(foundValue);
        }
    }
}
