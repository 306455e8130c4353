/*
 * Holds one file's name, hash, bytes and length, and converts it to and from an XML fragment. A
 * list type wraps many such fragments under one root element. BaseCampFile.GetSerialization writes
 * a single BaseCampFile element. BaseCampFileList.GetSerialization pastes each of those elements
 * raw into a BaseCampFileList root, and the list's LoadSerialization parses that root and hands
 * every child node to a fresh BaseCampFile. Both Clone methods are shallow: a cloned file shares
 * the same hash and data arrays, and a cloned list holds the same file objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;

namespace BaseCampCommon
{
  public class BaseCampFile
  {
    private string m_sFileName;
    private byte[] m_oFileHash;
    private byte[] m_oFileData;
    private int m_iFileLength;

    #region Properties
    public string FileName
    {
      get { return (m_sFileName); }
      set { m_sFileName = value; }
    }
    public byte[] FileHash
    {
      get { return (m_oFileHash); }
      set { m_oFileHash = value; }
    }
    public byte[] FileData
    {
      get { return (m_oFileData); }
      set { m_oFileData = value; }
    }
    public int FileLength
    {
      get { return (m_iFileLength); }
      set { m_iFileLength = value; }
    }
    #endregion

    #region Operations
    /// <summary>
    /// The clone is a new object, but FileHash and FileData point at the same arrays, so changing a
    /// byte through either object shows in both.
    /// </summary>
    public BaseCampFile Clone()
    {
      BaseCampFile oCloneFile;

      oCloneFile = new BaseCampFile();

      oCloneFile.FileName = this.FileName;
      oCloneFile.FileHash = this.FileHash;
      oCloneFile.FileData = this.FileData;
      oCloneFile.FileLength = this.FileLength;

      return (oCloneFile);
    }
    #endregion

    #region Serialization
    /// <summary>
    /// FileName is always written, but the other three fields are optional. FileHash and FileData
    /// are written only when not null, and FileLength only when above 0. A length of 0 therefore
    /// comes back as a missing element, which LoadSerialization leaves at whatever value the target
    /// object already holds.
    /// </summary>
    public string GetSerialization()
    {
      XmlWriterSettings oWriterSettings = new XmlWriterSettings();
      oWriterSettings.Indent = true;
      oWriterSettings.OmitXmlDeclaration = true;
      // With no XML declaration and Auto conformance the result is a bare element, which is what
      // lets the list embed it with WriteRaw.
      oWriterSettings.ConformanceLevel = ConformanceLevel.Auto;

      StringBuilder oBuilder = new StringBuilder();
      XmlWriter oWriter = XmlWriter.Create(oBuilder, oWriterSettings);

      oWriter.WriteStartElement("BaseCampFile");

      oWriter.WriteStartElement("FileName");
      oWriter.WriteString(FileName);
      oWriter.WriteEndElement();

      if (FileHash != null)
      {
        oWriter.WriteStartElement("FileHash");
        // Bytes are stored as base64 text, which LoadSerialization turns back with
        // Convert.FromBase64String.
        oWriter.WriteBase64(FileHash, 0, FileHash.GetLength(0));
        oWriter.WriteEndElement();
      }

      if (FileData != null)
      {
        oWriter.WriteStartElement("FileData");
        oWriter.WriteBase64(FileData, 0, FileData.GetLength(0));
        oWriter.WriteEndElement();
      }

      if (FileLength > 0)
      {
        oWriter.WriteStartElement("FileLength");
        // Invariant culture matches the invariant Convert.ToInt32 in LoadSerialization, so the
        // digits read back the same under any locale.
        oWriter.WriteString(FileLength.ToString(CultureInfo.InvariantCulture));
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
    /// <summary>
    /// Each field is found by element name among the node's children. A missing element leaves the
    /// property unchanged, so loading onto an existing object overwrites only the fields that are
    /// present. Bad base64 or a non-integer length throws FormatException.
    /// </summary>
    public void LoadSerialization(XmlNode node)
    {
      XmlNode oElement;

      oElement = node.SelectSingleNode("FileName");
      if (oElement != null)
        FileName = oElement.InnerText;

      oElement = node.SelectSingleNode("FileHash");
      if (oElement != null)
        FileHash = Convert.FromBase64String(oElement.InnerText);

      oElement = node.SelectSingleNode("FileData");
      if (oElement != null)
        FileData = Convert.FromBase64String(oElement.InnerText);

      oElement = node.SelectSingleNode("FileLength");
      if (oElement != null)
        FileLength = Convert.ToInt32(oElement.InnerText, CultureInfo.InvariantCulture);
    }
    #endregion
  }

  public class BaseCampFileList : List<BaseCampFile>
  {
    #region Operations
    /// <summary>
    /// The new list holds the same BaseCampFile references, not copies.
    /// </summary>
    public BaseCampFileList Clone()
    {
      BaseCampFileList oCloneList;

      oCloneList = new BaseCampFileList();

      foreach (BaseCampFile oFile in this)
      {
        oCloneList.Add(oFile);
      }

      return (oCloneList);
    }
    #endregion

    #region Serialization
    /// <summary>
    /// WriteRaw inserts each file's text without checking it, so the result is well formed only
    /// because each fragment is one complete element.
    /// </summary>
    public string GetSerialization()
    {
      XmlWriterSettings oWriterSettings = new XmlWriterSettings();
      oWriterSettings.Indent = true;
      oWriterSettings.OmitXmlDeclaration = true;
      oWriterSettings.ConformanceLevel = ConformanceLevel.Auto;

      StringBuilder oBuilder = new StringBuilder();
      XmlWriter oWriter = XmlWriter.Create(oBuilder, oWriterSettings);

      oWriter.WriteStartElement("BaseCampFileList");

      foreach (BaseCampFile oFile in this)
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

      // Every child node becomes a file, whatever its name. Items are appended without clearing,
      // so loading into a non-empty list adds to its contents.
      foreach (XmlNode oChild in nodRoot.ChildNodes)
      {
        BaseCampFile oFile = new BaseCampFile();
        oFile.LoadSerialization(oChild);
        Add(oFile);
      }
    }
    #endregion
  }
}
