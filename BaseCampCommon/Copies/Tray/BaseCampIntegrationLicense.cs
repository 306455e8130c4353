/*
 * Records whether an integration is licensed, plus its name, assembly, class and user count, and
 * saves it as a file via Encryption. Licensed is never written to the XML. LoadFromConfig sets it
 * purely from whether the file exists, and then loads the other four fields from the file's
 * contents.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;

namespace BaseCampCommon
{
  public class BaseCampIntegrationLicense
  {
    public const string CONFIG_FILE = "IntegrationLicx.config.enc";
    private bool m_bLicensed;
    private string m_sIntegrationName;
    private string m_sIntegrationAssembly;
    private string m_sIntegrationClass;
    private int m_iLicensedUsers;
    private BaseCampIntegrationSettings m_oSettings;

    #region Properties
    public bool Licensed
    {
      get { return m_bLicensed; }
      set { m_bLicensed = value; }
    }
    public string IntegrationName
    {
      get { return m_sIntegrationName; }
      set { m_sIntegrationName = value; }
    }
    public string IntegrationAssembly
    {
      get { return m_sIntegrationAssembly; }
      set { m_sIntegrationAssembly = value; }
    }
    public string IntegrationClass
    {
      get { return m_sIntegrationClass; }
      set { m_sIntegrationClass = value; }
    }
    public int LicensedUsers
    {
      get { return m_iLicensedUsers; }
      set { m_iLicensedUsers = value; }
    }
    #endregion

    public BaseCampIntegrationLicense()
    {
      m_bLicensed = false;
      m_sIntegrationName = string.Empty;
      m_sIntegrationAssembly = string.Empty;
      m_sIntegrationClass = string.Empty;
      m_iLicensedUsers = 0;

      m_oSettings = new BaseCampIntegrationSettings();
    }
    /// <summary>
    /// Copies all five public properties. The strings are immutable, so the clone is fully
    /// independent.
    /// </summary>
    public BaseCampIntegrationLicense Clone()
    {
      BaseCampIntegrationLicense oClone = new BaseCampIntegrationLicense();

      oClone.Licensed = this.Licensed;
      oClone.IntegrationName = this.IntegrationName;
      oClone.IntegrationAssembly = this.IntegrationAssembly;
      oClone.IntegrationClass = this.IntegrationClass;
      oClone.LicensedUsers = this.LicensedUsers;

      return (oClone);
    }
    public override string ToString()
    {
      return (m_sIntegrationName);
    }
    /// <summary>
    /// Compares name, assembly, class and user count, but not Licensed. This is an overload taking
    /// the concrete type rather than an override of object.Equals, so code that calls
    /// object.Equals, such as List.Contains on this type, compares references instead.
    /// </summary>
    public bool Equals(BaseCampIntegrationLicense Licx)
    {
      if (Licx == null)
        return (false);
      else
        return (m_sIntegrationName == Licx.m_sIntegrationName && m_sIntegrationAssembly == Licx.m_sIntegrationAssembly && m_sIntegrationClass == Licx.m_sIntegrationClass && m_iLicensedUsers == Licx.m_iLicensedUsers);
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
      // A missing file sets Licensed to false and leaves the other properties unchanged.
      m_bLicensed = File.Exists(Path);
      if (m_bLicensed == true)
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

      oWriter.WriteStartElement("BaseCampIntegrationLicense");

      oWriter.WriteStartElement("IntegrationName");
      oWriter.WriteString(this.IntegrationName);
      oWriter.WriteEndElement();

      oWriter.WriteStartElement("IntegrationAssembly");
      oWriter.WriteString(this.IntegrationAssembly);
      oWriter.WriteEndElement();

      oWriter.WriteStartElement("IntegrationClass");
      oWriter.WriteString(this.IntegrationClass);
      oWriter.WriteEndElement();

      oWriter.WriteStartElement("LicensedUsers");
      // Written with the current culture and read back with Convert.ToInt32, which also uses the
      // current culture.
      oWriter.WriteString(this.LicensedUsers.ToString());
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
    /// <summary>
    /// Missing elements keep their current values. A non-integer LicensedUsers throws
    /// FormatException.
    /// </summary>
    public void LoadSerialization(XmlNode node)
    {
      XmlNode oElement;

      oElement = node.SelectSingleNode("IntegrationName");
      if (oElement != null)
        IntegrationName = oElement.InnerText;

      oElement = node.SelectSingleNode("IntegrationAssembly");
      if (oElement != null)
        IntegrationAssembly = oElement.InnerText;

      oElement = node.SelectSingleNode("IntegrationClass");
      if (oElement != null)
        IntegrationClass = oElement.InnerText;

      oElement = node.SelectSingleNode("LicensedUsers");
      if (oElement != null)
        LicensedUsers = Convert.ToInt32(oElement.InnerText);
    }
    #endregion
  }
}
