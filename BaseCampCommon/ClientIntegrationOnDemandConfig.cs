/*
 * Holds a client name and an integration location and stores them as a small XML document that is
 * encrypted into a file. WriteConfig serializes through GetSerialization, encrypts the text and
 * writes the bytes. LoadFromConfig reads the bytes back, decrypts them and passes the text to
 * LoadSerialization, which fills the two properties from matching child elements.
 */
namespace BaseCampCommon
{
    using System.Data;
    using System.IO;
    using System.Xml;
    using System.Text;

    public class ClientIntegrationOnDemandConfig
    {
        public const string CONFIG_FILE = "IntegrationOnDemand.config.enc";

        public ClientIntegrationOnDemandConfig()
        {
        }

        public ClientIntegrationOnDemandConfig(string clientName, string baseCampIntegrationLocation)
        {
            this.ClientName = clientName;
            this.BaseCampIntegrationLocation = baseCampIntegrationLocation;
        }

        public string ClientName { get; set; }
        public string BaseCampIntegrationLocation { get; set; }

        public string GetSerialization()
        {
            // The XML declaration is left out, so the string starts with the root element and
            // LoadSerialization can parse it straight back.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb, settings);
            writer.WriteStartElement("ClientIntegrationOnDemandConfig");

            writer.WriteStartElement("BaseCampIntegrationLocation");
            // A null property is written as an empty element, so after a reload it comes back as
            // an empty string, not null.
            writer.WriteString(this.BaseCampIntegrationLocation);
            writer.WriteEndElement();

            writer.WriteStartElement("ClientName");
            writer.WriteString(this.ClientName);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
            return sb.ToString();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(serialization);
            // DocumentElement is the ClientIntegrationOnDemandConfig root, whose children hold the
            // values.
            this.LoadSerialization(oDoc.DocumentElement);
        }

        public void LoadSerialization(XmlNode node)
        {
            // Child names must match exactly and unknown children are ignored. A missing element
            // leaves its property as it was, so loading into an object that already has values
            // merges rather than resets.
            XmlNodeList children = node.ChildNodes;
            foreach (XmlNode child in children)
            {
                if (child.Name == "BaseCampIntegrationLocation")
                {
                    this.BaseCampIntegrationLocation = child.InnerText;
                }
                if (child.Name == "ClientName")
                {
                    this.ClientName = child.InnerText;
                }
            }
        }

        public void WriteConfig(string Path)
        {
            string sData = this.GetSerialization();

            Encryption oEncrypt = new Encryption();
            byte[] Data = oEncrypt.Encrypt(sData);

            // FileMode.Create replaces any existing file, so an older, longer config leaves no
            // trailing bytes behind.
            BinaryWriter oWriter = new BinaryWriter(File.Open(Path, FileMode.Create));
            oWriter.Write(Data);
            oWriter.Close();

            SharedFunctions.SetFileSecurity(Path);
        }

        public void LoadFromConfig(string Path)
        {
            // A missing file or an empty file is not an error: the properties keep their current
            // values.
            if (File.Exists(Path))
            {
                BinaryReader oReader = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));
                byte[] Data = oReader.ReadBytes((int)oReader.BaseStream.Length);
                oReader.Close();

                if (Data != null && Data.Length > 0)
                {
                    Encryption oEncrypt = new Encryption();
                    byte[] DecryptedData = oEncrypt.Decrypt(Data);

                    // The decrypted bytes are decoded as UTF-8 before parsing, so they must be the
                    // UTF-8 text of XML in the shape GetSerialization writes.
                    this.LoadSerialization(Encoding.UTF8.GetString(DecryptedData));
                }
            }
        }

    }
}
