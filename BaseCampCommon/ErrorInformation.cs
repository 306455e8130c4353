/*
 * Bundles one error report: three identifying GUIDs plus general, exception and environment
 * details, each held by its own object. The report is read either from a file whose bytes are
 * decrypted and decoded as UTF-8 (LoadFromFile) or from an XML string (Initialize). Both end in
 * LoadSerialization, which rebuilds the three detail objects from fresh instances.
 * GetSerialization writes plain XML with each detail object nested inside a wrapper element named
 * after its property, the layout that LoadSerialization reads.
 */
namespace BaseCampCommon
{
    using System;
    using System.Xml;
    using System.IO;
    using System.Text;

    public class ErrorInformation
    {
        private Guid m_gInstallGuid;
        public Guid InstallGuid
        {
            get { return m_gInstallGuid; }
            set { m_gInstallGuid = value; }
        }

        private Guid m_gParadigmGuid;
        public Guid ParadigmGuid
        {
            get { return m_gParadigmGuid; }
            set { m_gParadigmGuid = value; }
        }

        private Guid m_gUserID;
        public Guid UserID
        {
            get { return m_gUserID; }
            set { m_gUserID = value; }
        }

        /// <summary>
        /// Get-only and assigned only in LoadSerialization, so this and the two objects below are
        /// null until a load has run; GetSerialization calls into all three and needs them set.
        /// </summary>
        private GeneralErrorInformation m_oGeneralErrorInformation;
        public GeneralErrorInformation GeneralErrorInformation
        {
            get { return m_oGeneralErrorInformation; }
        }

        private ExceptionErrorInformationList m_alExceptionErrorInformationList;
        public ExceptionErrorInformationList ExceptionErrorInformations
        {
            get { return m_alExceptionErrorInformationList; }
        }

        private EnvironmentErrorInformation m_oEnvironmentErrorInformation;
        public EnvironmentErrorInformation EnvironmentErrorInformation
        {
            get { return m_oEnvironmentErrorInformation; }
        }

        /// <summary>
        /// A missing file is ignored: nothing is logged and the object keeps its current state.
        /// Otherwise the whole file is read as bytes and decrypted by Encryption.Decrypt before the
        /// UTF-8 text is parsed.
        /// </summary>
        public void LoadFromFile(string Path)
        {
            if (File.Exists(Path))
            {
                BinaryReader br;
                br = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read));

                Byte[] bEnc = br.ReadBytes((int)br.BaseStream.Length);
                br.Close();
                Encryption e = new Encryption();
                Byte[] bDec = e.Decrypt(bEnc);

                LoadSerialization(UTF8Encoding.UTF8.GetString(bDec));
            }
        }

        /// <summary>
        /// Takes the plain XML text, not the encrypted file form.
        /// </summary>
        public void Initialize(string XMLError)
        {
            LoadSerialization(XMLError);
        }

        private void LoadSerialization(string sXML)
        {
            XmlDocument dom = new XmlDocument();
            dom.XmlResolver = null;
            dom.LoadXml(sXML);

            // The three GUID elements are optional, but each one present must hold text that new
            // Guid accepts, such as the hyphenated form Guid.ToString() writes, or FormatException
            // is thrown. The three detail elements are required: a missing one leaves node null,
            // and node.InnerXml throws.
            XmlNode node = dom.DocumentElement.SelectSingleNode("InstallGuid");

            if (node != null)
                InstallGuid = new Guid(node.InnerXml);

            node = dom.DocumentElement.SelectSingleNode("ParadigmGuid");

            if (node != null)
                ParadigmGuid = new Guid(node.InnerXml);

            node = dom.DocumentElement.SelectSingleNode("UserID");

            if (node != null)
                UserID = new Guid(node.InnerXml);

            node = dom.DocumentElement.SelectSingleNode("GeneralErrorInformation");
            // A new object replaces any earlier one before loading, so reloading does not mix old
            // and new details.
            m_oGeneralErrorInformation = new GeneralErrorInformation();
            this.GeneralErrorInformation.LoadSerialization(node.InnerXml);

            node = dom.DocumentElement.SelectSingleNode("ExceptionErrorInformations");
            m_alExceptionErrorInformationList = new ExceptionErrorInformationList();
            this.ExceptionErrorInformations.LoadSerialization(node.InnerXml);

            node = dom.DocumentElement.SelectSingleNode("EnvironmentErrorInformation");
            m_oEnvironmentErrorInformation = new EnvironmentErrorInformation();
            // Passes the wrapper's inner markup, which is the EnvironmentErrorInformation element
            // written by that class's WriteSerialization, so its loader finds the root it expects.
            this.EnvironmentErrorInformation.LoadSerialization(node.InnerXml);
        }

        /// <summary>
        /// Produces the plain XML form that Initialize reads; nothing here encrypts it.
        /// </summary>
        public string GetSerialization()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb, settings);

            writer.WriteStartElement("ErrorInformation");
            writer.WriteStartElement("InstallGuid");
            writer.WriteString(InstallGuid.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ParadigmGuid");
            writer.WriteString(ParadigmGuid.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("UserID");
            writer.WriteString(UserID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("GeneralErrorInformation");
            this.GeneralErrorInformation.WriteSerialization(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("ExceptionErrorInformations");
            this.ExceptionErrorInformations.WriteSerialization(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("EnvironmentErrorInformation");
            this.EnvironmentErrorInformation.WriteSerialization(writer);
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();

            return sb.ToString();
        }
    }
}
