/*
 * Holds two integration switches and a map from user name to password, and converts them to and
 * from an IntegrationConfig XML element. GetSerialization writes both flags as Boolean text, then
 * one UserLogin element per map entry. LoadSerialization rebuilds the map from scratch and picks
 * children by element name, so their order in the XML does not matter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace BaseCampCommon
{
  public class ClientIntegrationConfig
  {
    private bool m_bProcessIntegrations;
    private bool m_bEnableOnDemandIntegrations;
    private Dictionary<string, string> m_dUserLogins;

    public bool ProcessIntegrations
    {
      get { return m_bProcessIntegrations; }
      set { m_bProcessIntegrations = value; }
    }
    public bool EnableOnDemandIntegrations
    {
      get { return m_bEnableOnDemandIntegrations; }
      set { m_bEnableOnDemandIntegrations = value; }
    }
    public Dictionary<string, string> UserLogins
    {
      get { return m_dUserLogins; }
      set { m_dUserLogins = value; }
    }

    public ClientIntegrationConfig()
    {
      ProcessIntegrations = false;
      EnableOnDemandIntegrations = false;
      UserLogins = new Dictionary<string, string>();
    }
    /// <summary>
    /// The clone shares the same UserLogins dictionary, so adding a login through either object
    /// shows in both.
    /// </summary>
    public ClientIntegrationConfig Clone()
    {
      ClientIntegrationConfig oClone = new ClientIntegrationConfig();

      oClone.ProcessIntegrations = ProcessIntegrations;
      oClone.EnableOnDemandIntegrations = EnableOnDemandIntegrations;
      oClone.UserLogins = UserLogins;

      return oClone;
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

      oWriter.WriteStartElement("IntegrationConfig");

      oWriter.WriteStartElement("ProcessIntegrations");
      // bool.ToString gives True or False, which Convert.ToBoolean reads back without regard to
      // case.
      oWriter.WriteString(ProcessIntegrations.ToString());
      oWriter.WriteEndElement();

      oWriter.WriteStartElement("EnableOnDemandIntegrations");
      oWriter.WriteString(EnableOnDemandIntegrations.ToString());
      oWriter.WriteEndElement();

      // Dictionary enumeration order is not defined, so the order of UserLogin elements may differ
      // between writes.
      foreach (string sUserName in UserLogins.Keys)
      {
        oWriter.WriteStartElement("UserLogin");

        oWriter.WriteStartElement("UserName");
        oWriter.WriteString(sUserName);
        oWriter.WriteEndElement();

        oWriter.WriteStartElement("Password");
        oWriter.WriteString(UserLogins[sUserName]);
        oWriter.WriteEndElement();

        oWriter.WriteEndElement();
      }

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
      // The map is replaced rather than cleared, so a dictionary shared with an earlier clone
      // keeps its entries.
      UserLogins = new Dictionary<string, string>();

      foreach (XmlNode oChild in node.ChildNodes)
      {
        // Text that is not a Boolean throws FormatException.
        if (oChild.Name == "ProcessIntegrations")
          ProcessIntegrations = Convert.ToBoolean(oChild.InnerText);

        if (oChild.Name == "EnableOnDemandIntegrations")
          EnableOnDemandIntegrations = Convert.ToBoolean(oChild.InnerText);

        if (oChild.Name == "UserLogin")
        {
          XmlNode oElement;
          string sUserName = string.Empty;
          string sPassword = string.Empty;

          oElement = oChild.SelectSingleNode("UserName");
          if (oElement != null)
            sUserName = oElement.InnerText;

          oElement = oChild.SelectSingleNode("Password");
          if (oElement != null)
            sPassword = oElement.InnerText;

          // A missing UserName or Password becomes an empty string. Two logins with the same user
          // name, including two that both lack UserName, make Add throw ArgumentException.
          UserLogins.Add(sUserName, sPassword);
        }
      }
    }
    #endregion
  }
}
