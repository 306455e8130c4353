/*
 * Keeps a list of ClientConfig entries and stores it as a file of bytes produced by Encryption
 * from the list's XML. It also merges lists gathered from different sources. WriteConfig runs
 * GetSerialization, then Encrypt, writes the bytes and then calls SharedFunctions.SetFileSecurity.
 * LoadFromConfig reverses these steps and replaces the list's contents. MergeLists matches entries
 * by Location, ignoring case, and updates the main list in place. ArrangeList puts entries without
 * LowVersion first and replaces every entry with a clone.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace BaseCampCommon
{
  public class ClientConfigList : List<ClientConfig>
  {
    public const string CONFIG_FILE = "ClientConfig.config.enc";

    public ClientConfigList Clone()
    {
      ClientConfigList oCloneList = new ClientConfigList();

      foreach (ClientConfig oClientConfig in this)
      {
        oCloneList.Add(oClientConfig);
      }

      return oCloneList;
    }

    #region Operations
    public void WriteConfig(string Path)
    {
      string sSerialization = GetSerialization();

      Encryption oEncryption = new Encryption();
      byte[] a_oEncryptedData = oEncryption.Encrypt(sSerialization);

      // FileMode.Create overwrites an existing file.
      BinaryWriter oWriter = new BinaryWriter(File.Open(Path, FileMode.Create));
      oWriter.Write(a_oEncryptedData);
      oWriter.Close();

      SharedFunctions.SetFileSecurity(Path);
    }
    public void LoadFromConfig(string Path)
    {
      if (File.Exists(Path) == true)
      {
        // The list is cleared only when the file exists, so a missing file keeps the current
        // entries.
        Clear();

        BinaryReader oReader = new BinaryReader(File.Open(Path, FileMode.Open));
        byte[] a_oEncryptedData = oReader.ReadBytes((int)oReader.BaseStream.Length);
        oReader.Close();

        // An empty file leaves the list empty, because Clear has already run.
        if (a_oEncryptedData != null && a_oEncryptedData.Length > 0)
        {
          Encryption oEncryption = new Encryption();
          byte[] a_oUnencryptedData = oEncryption.Decrypt(a_oEncryptedData);

          LoadSerialization(Encoding.UTF8.GetString(a_oUnencryptedData));
        }
      }
    }
    /// <summary>
    /// Updates MainList in place and also strips matched entries from ListToMerge, leaving only the
    /// new ones there. It returns true if any entry in MainList was updated, removed or added. For
    /// example, with Main {A,B}, Merge {a,C} and a full search: A matches a, B is removed and C is
    /// added, giving Main {A,C}, Merge {C} and a result of true.
    /// </summary>
    public static bool MergeLists(ClientConfigList MainList, ClientConfigList ListToMerge, bool IsFullSearch)
    {
      bool bConfigChanged = false;
      ClientConfigList oMainListMatches = new ClientConfigList();
      ClientConfigList oListToMergeMatches = new ClientConfigList();
      ClientConfigList oMainListBuffer;

      foreach (ClientConfig oMainConfig in MainList)
      {
        foreach (ClientConfig oMergeConfig in ListToMerge)
        {
          // The match uses lower-cased Location on both sides, so Location must not be null on
          // either entry.
          if (oMainConfig.Location.ToLower() == oMergeConfig.Location.ToLower())
          {
            oMainListMatches.Add(oMainConfig);
            oListToMergeMatches.Add(oMergeConfig);

            // A main entry flagged LowVersion takes the version of a merge entry that is not low
            // and loses the flag. Otherwise an empty main Version is filled from a non-empty one.
            // Only the first matching merge entry counts, because of the break.
            if (oMainConfig.LowVersion == true && oMergeConfig.LowVersion == false)
            {
              oMainConfig.LowVersion = false;
              oMainConfig.Version = oMergeConfig.Version;

              bConfigChanged = true;
            }
            else if (string.IsNullOrEmpty(oMainConfig.Version) == true && string.IsNullOrEmpty(oMergeConfig.Version) == false)
            {
              oMainConfig.Version = oMergeConfig.Version;

              bConfigChanged = true;
            }

            break;
          }
        }
      }

      // A full search treats ListToMerge as the complete set, so main entries with no match are
      // dropped.
      if (IsFullSearch == true)
      {
        // Unmatched entries are collected in a clone so that MainList is not changed while it is
        // being enumerated.
        oMainListBuffer = MainList.Clone();

        foreach (ClientConfig oMainConfig in oMainListMatches)
        {
          oMainListBuffer.Remove(oMainConfig);
        }

        foreach (ClientConfig oRemovalConfig in oMainListBuffer)
        {
          bConfigChanged = true;

          MainList.Remove(oRemovalConfig);
        }
      }

      foreach (ClientConfig oMatchConfig in oListToMergeMatches)
      {
        ListToMerge.Remove(oMatchConfig);
      }

      // What is left in ListToMerge had no match and is added to MainList by reference.
      foreach (ClientConfig oNewConfig in ListToMerge)
      {
        bConfigChanged = true;

        MainList.Add(oNewConfig);
      }

      return (bConfigChanged);
    }
    public void ArrangeList()
    {
      Dictionary<ClientConfig, ClientConfig> oConfigListCloneMapping;
      ArrangeList(out oConfigListCloneMapping);
    }
    /// <summary>
    /// CloneMapping maps each original entry to its clone, so a caller holding old references can
    /// find the new objects. Order within each of the two groups is kept.
    /// </summary>
    public void ArrangeList(out Dictionary<ClientConfig, ClientConfig> CloneMapping)
    {
      CloneMapping = new Dictionary<ClientConfig, ClientConfig>();
      ClientConfigList oPriorityList = new ClientConfigList();
      ClientConfigList oLowPriorityList = new ClientConfigList();
      ClientConfig oCloneConfig;

      foreach (ClientConfig oConfig in this)
      {
        if (oConfig.LowVersion == true)
          oLowPriorityList.Add(oConfig);
        else
          oPriorityList.Add(oConfig);
      }

      Clear();

      foreach (ClientConfig oConfig in oPriorityList)
      {
        oCloneConfig = oConfig.Clone();

        Add(oCloneConfig);
        CloneMapping[oConfig] = oCloneConfig;
      }

      foreach (ClientConfig oConfig in oLowPriorityList)
      {
        oCloneConfig = oConfig.Clone();

        Add(oCloneConfig);
        CloneMapping[oConfig] = oCloneConfig;
      }
    }

    /// <summary>
    /// Returns false if any entry with ProcessAutoloadersEnabled has an empty UserName or Password.
    /// An empty list counts as complete.
    /// </summary>
    public bool IsConfigComplete()
    {
      foreach (ClientConfig oConfig in this)
      {
        if (oConfig.ProcessAutoloadersEnabled == true && (string.IsNullOrEmpty(oConfig.UserName) == true || string.IsNullOrEmpty(oConfig.Password) == true))
          return (false);
      }

      return (true);
    }
    #endregion

    #region Serialization
    public string GetSerialization()
    {
      XmlWriterSettings oWriterSettings = new XmlWriterSettings();
      oWriterSettings.Indent = true;
      oWriterSettings.OmitXmlDeclaration = true;
      oWriterSettings.ConformanceLevel = ConformanceLevel.Auto;

      StringBuilder oBuilder = new StringBuilder();
      XmlWriter oWriter = XmlWriter.Create(oBuilder, oWriterSettings);

      oWriter.WriteStartElement("ClientConfigList");

      foreach (ClientConfig oClientConfig in this)
      {
        oWriter.WriteRaw(oClientConfig.GetSerialization());
      }

      oWriter.WriteEndElement();

      oWriter.Flush();
      oWriter.Close();

      return (oBuilder.ToString());
    }
    public void LoadSerialization(string sXML)
    {
      XmlDocument oDocument = new XmlDocument();
      oDocument.LoadXml(sXML);

      XmlNode nodRoot = oDocument.DocumentElement;

      // Appends without clearing; LoadFromConfig clears beforehand.
      foreach (XmlNode oChild in nodRoot.ChildNodes)
      {
        ClientConfig oClientConfig = new ClientConfig();
        oClientConfig.LoadSerialization(oChild);
        Add(oClientConfig);
      }
    }
    #endregion
  }
}
