/*
 * Holds one client's settings as eight plain properties and converts them to and from XML.
 * GetSerialization writes a standalone ClientConfig fragment as a string. LoadSerialization reads
 * the same child elements back from a node the caller has already found, so the element names in
 * the two methods must stay in step. Clone gives an independent copy that can be edited without
 * touching the source.
 */
using System;
using System.Text;
using System.Xml;

namespace BaseCampCommon
{
  /// <summary>
  /// One client installation record: where its ParadigmPlus.exe is, its name and version, and the
  /// credentials the service runs its autoloader with. Written as one ClientConfig element.
  /// </summary>
  public class ClientConfig
  {
    private string m_sLocation;
    private string m_sClientName;
    private string m_sUserName;
    private string m_sPassword;
    private string m_sVersion;
    private bool m_bLowVersion;
    private bool m_bProcessAutoloadersEnabled;
    private bool m_bUseBackup;

    public string Location
    {
      get { return m_sLocation; }
      set { m_sLocation = value; }
    }
    public string ClientName
    {
      get { return m_sClientName; }
      set { m_sClientName = value; }
    }
    public string UserName
    {
      get { return m_sUserName; }
      set { m_sUserName = value; }
    }
    public string Password
    {
      get { return m_sPassword; }
      set { m_sPassword = value; }
    }
    public string Version
    {
      get { return m_sVersion; }
      set { m_sVersion = value; }
    }
    public bool LowVersion
    {
      get { return m_bLowVersion; }
      set { m_bLowVersion = value; }
    }
    public bool ProcessAutoloadersEnabled
    {
      get { return m_bProcessAutoloadersEnabled; }
      set { m_bProcessAutoloadersEnabled = value; }
    }
    public bool UseBackup
    {
      get { return m_bUseBackup; }
      set { m_bUseBackup = value; }
    }

    /// <summary>
    /// A new record takes part in the autoloader runs until it is switched off.
    /// </summary>
    public ClientConfig()
    {
      // Strings start empty, not null, so a fresh record shows empty text to its readers instead
      // of null.
      Location = string.Empty;
      ClientName = string.Empty;
      UserName = string.Empty;
      Password = string.Empty;
      Version = string.Empty;
      LowVersion = false;
      ProcessAutoloadersEnabled = true;
      UseBackup = false;
    }
    /// <summary>
    /// Copies all eight values one by one, so a new property must also be copied here or clones
    /// will lose it. Strings are immutable, so editing the clone never changes the source.
    /// </summary>
    public ClientConfig Clone()
    {
      ClientConfig oClone = new ClientConfig();

      oClone.Location = Location;
      oClone.ClientName = ClientName;
      oClone.UserName = UserName;
      oClone.Password = Password;
      oClone.Version = Version;
      oClone.LowVersion = LowVersion;
      oClone.ProcessAutoloadersEnabled = ProcessAutoloadersEnabled;
      oClone.UseBackup = UseBackup;

      return oClone;
    }

    #region Serialization
    /// <summary>
    /// Writes an indented fragment with no XML declaration. bool.ToString turns the booleans into
    /// "True" or "False", and LoadSerialization reads those back with Convert.ToBoolean.
    /// </summary>
    public string GetSerialization()
    {
      XmlWriterSettings oWriterSettings = new XmlWriterSettings();
      oWriterSettings.Indent = true;
      oWriterSettings.OmitXmlDeclaration = true;
      oWriterSettings.ConformanceLevel = ConformanceLevel.Auto;

      StringBuilder oBuilder = new StringBuilder();
      XmlWriter oWriter = XmlWriter.Create(oBuilder, oWriterSettings);

      oWriter.WriteStartElement("ClientConfig");
      oWriter.WriteElementString("Location", Location);
      oWriter.WriteElementString("ClientName", ClientName);
      oWriter.WriteElementString("UserName", UserName);
      oWriter.WriteElementString("Password", Password);
      oWriter.WriteElementString("Version", Version);
      oWriter.WriteElementString("LowVersion", LowVersion.ToString());
      oWriter.WriteElementString("ProcessAutoloadersEnabled", ProcessAutoloadersEnabled.ToString());
      oWriter.WriteElementString("UseBackup", UseBackup.ToString());
      oWriter.WriteEndElement();

      // The writer buffers its output, so it is flushed and closed before the builder's text is
      // read.
      oWriter.Flush();
      oWriter.Close();

      return (oBuilder.ToString());
    }
    /// <summary>
    /// Elements absent from the XML keep the constructor's values.
    /// </summary>
    public void LoadSerialization(XmlNode node)
    {
      // Children are matched by name only: unknown elements are skipped, and a repeated element
      // keeps its last value. If a boolean element holds anything other than true or false, in any
      // letter case, Convert.ToBoolean throws FormatException and the fields set before it stay
      // changed.
      foreach (XmlNode oChild in node.ChildNodes)
      {
        switch (oChild.Name)
        {
          case "Location": Location = oChild.InnerText; break;
          case "ClientName": ClientName = oChild.InnerText; break;
          case "UserName": UserName = oChild.InnerText; break;
          case "Password": Password = oChild.InnerText; break;
          case "Version": Version = oChild.InnerText; break;
          case "LowVersion": LowVersion = Convert.ToBoolean(oChild.InnerText); break;
          case "ProcessAutoloadersEnabled": ProcessAutoloadersEnabled = Convert.ToBoolean(oChild.InnerText); break;
          case "UseBackup": UseBackup = Convert.ToBoolean(oChild.InnerText); break;
        }
      }
    }
    #endregion
  }
}
