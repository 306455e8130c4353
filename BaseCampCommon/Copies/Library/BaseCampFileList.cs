using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Web;
using System.ServiceProcess;
#pragma warning disable 0612

namespace BaseCampCommon
{
    /// <summary>
    /// Generic list of all of the BaseCampFiles for this Client.
    /// </summary>
    public class BaseCampFileList : List<BaseCampFile>
    {
        /// <summary>
        /// Creates a full copy of the List.
        /// </summary>
        public BaseCampFileList Clone()
        {
            // Shallow copy: the new list holds the same BaseCampFile instances, so changing an
            // item through either list changes it in both.
            BaseCampFileList oList = new BaseCampFileList();

            foreach (BaseCampFile oFile in this)
            {
                oList.Add(oFile);
            }

            return oList;
        }

        /// <summary>
        /// Gets the serialiation of the object
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            XmlWriterSettings Settings = null;
            StringBuilder sbXML = null;
            XmlWriter writer = null;

            Settings = new XmlWriterSettings();
            Settings.Indent = true;
            Settings.OmitXmlDeclaration = true;
            Settings.ConformanceLevel = ConformanceLevel.Auto;

            sbXML = new StringBuilder(string.Empty);
            // ConformanceLevel.Auto together with the omitted declaration lets each item's
            // fragment be written in raw and the result embedded in larger documents.
            writer = XmlWriter.Create(sbXML, Settings);

            // Write the element body 
            writer.WriteStartElement("BaseCampFileList");

            // Each item is written raw, so its serialization must already be well-formed XML or
            // the list output will be invalid.
            foreach (BaseCampFile oFile in this)
            {
                // the writeraw will put the appropiate xml/can handle null items.
                writer.WriteRaw(oFile.GetSerialization());
            }

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();

            return sbXML.ToString();
        }

        /// <summary>
        /// Loads data into object from serialized XML.
        /// </summary>
        /// <param name="sXML">Serialized XML String</param>
        public void LoadSerialization(String sXML)
        {
            XmlDocument xd = new XmlDocument();

            xd.LoadXml(sXML);

            // Every child node becomes a file, and existing items are not cleared first, so
            // loading twice appends duplicates.
            foreach (XmlNode n in xd.DocumentElement.ChildNodes)
            {
                BaseCampFile oFile = new BaseCampFile();
                oFile.LoadSerialization(n);
                this.Add(oFile);
            }
        }
    }
}
