/*
 * Holds a run interval, a retry interval, an ignore date and a block of custom XML for
 * integrations, persisted as a file via Encryption like the other config types. IgnoreDate is
 * written as MMddyyyy and read back with ParseExact under the invariant culture. CustomSettingsXml
 * is inserted raw inside CustomSettings and read back from InnerXml, so it round-trips as markup
 * rather than as escaped text.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Globalization;

namespace BaseCampCommon
{
  public class BaseCampIntegrationSettings
  {
    public const string CONFIG_FILE = "Integration.config.enc";
    private int m_iRunInterval;
    private string m_dCustomSettingsXml;
    private int m_iRetryInterval;
    private DateTime m_dtIgnoreDate;

    #region Properties
    public int RunInterval
    {
      get { return m_iRunInterval; }
      set { m_iRunInterval = value; }
    }
    public string CustomSettingsXml
    {
      get { return m_dCustomSettingsXml; }
      set { m_dCustomSettingsXml = value; }
    }
    public int RetryInterval
    {
      get { return m_iRetryInterval; }
      set { m_iRetryInterval = value; }
    }
    public DateTime IgnoreDate
    {
      get { return m_dtIgnoreDate; }
      set { m_dtIgnoreDate = value; }
    }
    #endregion

    public BaseCampIntegrationSettings()
    {
      m_iRunInterval = 10800000;  // 3 hours
      m_dCustomSettingsXml = string.Empty;
      m_iRetryInterval = 24;
      m_dtIgnoreDate = new DateTime(1900, 1, 1);
    }
    public void WriteConfig(string Path)
    {
      string sSerialization = GetSerialization();

      Encryption oEncryption = new Encryption();
      byte[] a_oEncryptedData = oEncryption.Encrypt(sSerialization);

      BinaryWriter oWriter = new BinaryWriter(File.Open(Path, FileMode.Create));
      oWriter.Write(a_oEncryptedData);
      oWriter.Close();

      SharedFunctions.SetFileSecurity(Path);
    }
    public void LoadFromConfig(string Path)
    {
      // If the file is missing, the constructor defaults or any earlier values stay.
      if (File.Exists(Path) == true)
      {
        BinaryReader oReader = new BinaryReader(File.Open(Path, FileMode.Open));
        byte[] a_oEncryptedData = oReader.ReadBytes((int)oReader.BaseStream.Length);
        oReader.Close();

        Encryption oEncryption = new Encryption();
        byte[] a_oUnencryptedData = oEncryption.Decrypt(a_oEncryptedData);

        LoadSerialization(Encoding.UTF8.GetString(a_oUnencryptedData));
      }
    }

    #region Serialization
    public string GetSerialization()
    {
      XmlWriterSettings oWriterSettings = new XmlWriterSettings();
      oWriterSettings.Indent = true;
      oWriterSettings.OmitXmlDeclaration = true;
      oWriterSettings.ConformanceLevel = ConformanceLevel.Auto;

      StringBuilder oBuilder = new StringBuilder();
      XmlWriter oWriter = XmlWriter.Create(oBuilder, oWriterSettings);

      oWriter.WriteStartElement("BaseCampIntegrationSettings");

      oWriter.WriteStartElement("RunInterval");
      oWriter.WriteString(this.RunInterval.ToString());
      oWriter.WriteEndElement();

      oWriter.WriteStartElement("IgnoreDate");
      // Only month, day and year are written, so the time of day is lost. A value with an
      // afternoon time reloads at midnight.
      oWriter.WriteString(this.IgnoreDate.ToString("MMddyyyy", CultureInfo.InvariantCulture));
      oWriter.WriteEndElement();

      oWriter.WriteStartElement("RetryInterval");
      oWriter.WriteString(this.RetryInterval.ToString());
      oWriter.WriteEndElement();

      oWriter.WriteStartElement("CustomSettings");
      // Inserted unchecked, so the text must be empty or a well-formed XML fragment, or LoadXml
      // fails on reload.
      oWriter.WriteRaw(this.CustomSettingsXml);
      oWriter.WriteEndElement();

      oWriter.WriteEndElement();

      oWriter.Flush();
      oWriter.Close();

      return (oBuilder.ToString());
    }
    public void LoadSerialization(string serialization)
    {
      XmlDocument oDocument = new XmlDocument();

      oDocument.LoadXml(serialization);

      LoadSerialization(oDocument.DocumentElement);
    }
    public void LoadSerialization(XmlNode node)
    {
      XmlNode oElement;

      oElement = node.SelectSingleNode("RunInterval");
      // The interval text is parsed with the current culture, and a non-integer throws
      // FormatException.
      if (oElement != null)
        RunInterval = Convert.ToInt32(oElement.InnerText);

      oElement = node.SelectSingleNode("IgnoreDate");
      if (oElement != null)
        IgnoreDate = DateTime.ParseExact(oElement.InnerText, "MMddyyyy", CultureInfo.InvariantCulture);

      oElement = node.SelectSingleNode("RetryInterval");
      if (oElement != null)
        RetryInterval = Convert.ToInt32(oElement.InnerText);

      oElement = node.SelectSingleNode("CustomSettings");
      // InnerXml keeps any child elements as markup. The default empty string writes an empty
      // element, which reads back as an empty string.
      if (oElement != null)
        CustomSettingsXml = oElement.InnerXml;
    }
    #endregion
  }
}
