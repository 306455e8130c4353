/*
 * Describes integration files by name, integer version and bytes, and keeps a list of them that is
 * persisted as a file via Encryption, the same way as the other config lists. Each file converts
 * itself to a BaseCampIntegrationFile element, and the list wraps those elements under one root.
 * Unlike LoadFromConfig in the other lists, this list's LoadSerialization clears before loading.
 * FindFile gives the index of a file looked up by name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace BaseCampCommon
{
  public class BaseCampIntegrationFile
  {
    private string m_sFileName;
    private int m_iFileVersion;
    private byte[] m_oFileData;

    #region Properties
    public string FileName
    {
      get { return (m_sFileName); }
      set { m_sFileName = value; }
    }
    public int FileVersion
    {
      get { return (m_iFileVersion); }
      set { m_iFileVersion = value; }
    }
    public byte[] FileData
    {
      get { return (m_oFileData); }
      set { m_oFileData = value; }
    }
    #endregion

    #region Operations
    /// <summary>
    /// Shallow: FileData refers to the same array in both objects.
    /// </summary>
    public BaseCampIntegrationFile Clone()
    {
      BaseCampIntegrationFile oCloneFile;

      oCloneFile = new BaseCampIntegrationFile();

      oCloneFile.FileName = this.FileName;
      oCloneFile.FileVersion = this.FileVersion;
      oCloneFile.FileData = this.FileData;

      return (oCloneFile);
    }
    /// <summary>
    /// Returns the file name, so the object appears by name wherever it is turned into text.
    /// </summary>
    public override string ToString()
    {
      return (m_sFileName);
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

      oWriter.WriteStartElement("BaseCampIntegrationFile");

      oWriter.WriteStartElement("FileName");
      oWriter.WriteString(FileName);
      oWriter.WriteEndElement();

      // FileVersion is always written, even when 0, and both writing and reading use the current
      // culture.
      oWriter.WriteStartElement("FileVersion");
      oWriter.WriteString(FileVersion.ToString());
      oWriter.WriteEndElement();

      if (FileData != null)
      {
        oWriter.WriteStartElement("FileData");
        oWriter.WriteBase64(FileData, 0, FileData.GetLength(0));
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
      XmlNode oElement;

      oElement = node.SelectSingleNode("FileName");
      if (oElement != null)
        FileName = oElement.InnerText;

      oElement = node.SelectSingleNode("FileVersion");
      if (oElement != null)
        FileVersion = Convert.ToInt32(oElement.InnerText);

      oElement = node.SelectSingleNode("FileData");
      // Bad base64 text throws FormatException.
      if (oElement != null)
        FileData = Convert.FromBase64String(oElement.InnerText);
    }
    #endregion
  }

  public class BaseCampIntegrationFileList : List<BaseCampIntegrationFile>
  {
    public const string CONFIG_FILE = "IntegrationFiles.config.enc";

    #region Operations
    /// <summary>
    /// The new list holds the same file objects, not copies.
    /// </summary>
    public BaseCampIntegrationFileList Clone()
    {
      BaseCampIntegrationFileList oCloneList;

      oCloneList = new BaseCampIntegrationFileList();

      foreach (BaseCampIntegrationFile oFile in this)
      {
        oCloneList.Add(oFile);
      }

      return (oCloneList);
    }
    public void WriteConfig(string Path)
    {
      string sSerialization = GetSerialization();

      Encryption oEncryption = new Encryption();
      byte[] a_oEncryptedData = oEncryption.Encrypt(sSerialization);

      // The using block closes the stream, even if Write throws, before SetFileSecurity runs.
      using (BinaryWriter oWriter = new BinaryWriter(File.Open(Path, FileMode.Create)))
      {
        oWriter.Write(a_oEncryptedData);
      }

      SharedFunctions.SetFileSecurity(Path);
    }
    public void LoadFromConfig(string Path)
    {
      if (File.Exists(Path) == true)
      {
        byte[] a_oEncryptedData;
        // The file is opened read-only with FileShare.Read, so other readers can open it at the
        // same time.
        using (BinaryReader oReader = new BinaryReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.Read)))
        {
          a_oEncryptedData = oReader.ReadBytes((int)oReader.BaseStream.Length);
        }

        Encryption oEncryption = new Encryption();
        byte[] a_oUnencryptedData = oEncryption.Decrypt(a_oEncryptedData);

        LoadSerialization(Encoding.UTF8.GetString(a_oUnencryptedData));
      }
    }
    /// <summary>
    /// Returns the index of the first file whose name is equal by ordinal, case-sensitive string
    /// equality, or -1 if there is none. For example, in [a.dll, b.dll], "b.dll" gives 1 and
    /// "B.DLL" gives -1.
    /// </summary>
    public int FindFile(string FileName)
    {
      for (int iFile = 0; iFile < this.Count; iFile++)
      {
        if ((this[iFile].FileName == FileName) == true)
          return (iFile);
      }

      return (-1);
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

      oWriter.WriteStartElement("BaseCampIntegrationFileList");

      foreach (BaseCampIntegrationFile oFile in this)
      {
        oWriter.WriteRaw(oFile.GetSerialization());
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

      // Clearing first makes a reload replace the contents instead of appending to them.
      this.Clear();

      foreach (XmlNode oChild in nodRoot.ChildNodes)
      {
        BaseCampIntegrationFile oFile = new BaseCampIntegrationFile();
        oFile.LoadSerialization(oChild);
        this.Add(oFile);
      }
    }
    #endregion
  }
}
