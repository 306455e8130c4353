/*
 * Captures the environment of an error (.NET version, machine name, operating system and its
 * version, user name, and a list of environment variables as name/value pairs) and converts it to
 * and from XML. Each of the three classes has the same three members. WriteSerialization writes
 * its element into a writer the caller owns, so a parent can nest it. GetSerialization wraps that
 * call in a standalone in-memory writer. LoadSerialization parses a string whose root is the
 * element WriteSerialization wrote. EnvironmentErrorInformation delegates its variable list to
 * EnvironmentVarList, which in turn delegates each entry to EnvironmentVar.
 */
namespace BaseCampCommon
{
    using System;
    using System.Xml;
    using System.IO;
    using System.Text;

    public class EnvironmentErrorInformation
    {
        private string m_sUserName;
        public string UserName
        {
            get { return m_sUserName; }
            set { m_sUserName = value; }
        }

        private string m_sMachineName;
        public string MachineName
        {
            get { return m_sMachineName; }
            set { m_sMachineName = value; }
        }

        private string m_sOperatingSystem;
        public string OperatingSystem
        {
            get { return m_sOperatingSystem; }
            set { m_sOperatingSystem = value; }
        }

        private string m_sOperatingSystemVersion;
        public string OperatingSystemVersion
        {
            get { return m_sOperatingSystemVersion; }
            set { m_sOperatingSystemVersion = value; }
        }

        /// <summary>
        /// Created in the constructor; LoadSerialization adds to this list rather than replacing
        /// it.
        /// </summary>
        private EnvironmentVarList m_alEnvironmentVarList;
        public EnvironmentVarList EnvironmentVarLists
        {
            get { return m_alEnvironmentVarList; }
            set { m_alEnvironmentVarList = value; }
        }

        private string m_sDotNetVersion;
        public string DotNetVersion
        {
            get { return m_sDotNetVersion; }
            set { m_sDotNetVersion = value; }
        }

        public EnvironmentErrorInformation()
        {
            m_alEnvironmentVarList = new EnvironmentVarList();
        }

        /// <summary>
        /// sXML must have the EnvironmentErrorInformation element as its root with all six children
        /// present; SelectSingleNode returns null for a missing one, and the following InnerText or
        /// InnerXml access throws NullReferenceException.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            XmlDocument dom = new XmlDocument();
            dom.XmlResolver = null;
            dom.LoadXml(sXML);

            DotNetVersion = dom.DocumentElement.SelectSingleNode("DotNetVersion").InnerText;
            // The EnvironmentVars wrapper contains the EnvironmentVarList element written by
            // WriteSerialization, so its InnerXml is a single-rooted document the list can parse.
            // Entries are appended, so loading twice into one object doubles them.
            EnvironmentVarLists.LoadSerialization(dom.DocumentElement.SelectSingleNode("EnvironmentVars").InnerXml);
            MachineName = dom.DocumentElement.SelectSingleNode("MachineName").InnerText;
            OperatingSystem = dom.DocumentElement.SelectSingleNode("OperatingSystem").InnerText;
            OperatingSystemVersion = dom.DocumentElement.SelectSingleNode("OperatingSystemVersion").InnerText;
            UserName = dom.DocumentElement.SelectSingleNode("UserName").InnerText;
        }

        public string GetSerialization()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            StringBuilder sb = new StringBuilder();
            // Yields the same text a parent writer would receive, but as a standalone string with
            // no XML declaration.
            XmlWriter writer = XmlWriter.Create(sb, settings);

            WriteSerialization(writer);

            writer.Flush();
            writer.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Writes into the caller's writer without flushing or closing it;
        /// ErrorInformation.GetSerialization calls this inside its own wrapper element of the same
        /// name.
        /// </summary>
        internal void WriteSerialization(XmlWriter myXmlTextWriter)
        {
            myXmlTextWriter.WriteStartElement("EnvironmentErrorInformation");

            myXmlTextWriter.WriteStartElement("DotNetVersion");
            myXmlTextWriter.WriteString(DotNetVersion);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("EnvironmentVars");
            EnvironmentVarLists.WriteSerialization(myXmlTextWriter);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("MachineName");
            myXmlTextWriter.WriteString(MachineName);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("OperatingSystem");
            myXmlTextWriter.WriteString(OperatingSystem);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("OperatingSystemVersion");
            myXmlTextWriter.WriteString(OperatingSystemVersion);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("UserName");
            myXmlTextWriter.WriteString(UserName);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// A non-generic ArrayList; WriteSerialization casts each item to EnvironmentVar, so an item of
    /// any other type throws InvalidCastException there.
    /// </summary>
    public class EnvironmentVarList : System.Collections.ArrayList
    {
        public void LoadSerialization(string sXML)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.LoadXml(sXML);

            // Each child of the root is reparsed from its OuterXml as its own document and must be
            // an element holding Name and Value. An empty list element adds nothing.
            foreach (XmlNode node in xdoc.DocumentElement.ChildNodes)
            {
                EnvironmentVar oEnvironmentVar = new EnvironmentVar();
                oEnvironmentVar.LoadSerialization(node.OuterXml);
                Add(oEnvironmentVar);
            }
        }

        public string GetSerialization()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb, settings);

            WriteSerialization(writer);

            writer.Flush();
            writer.Close();

            return sb.ToString();
        }

        internal void WriteSerialization(XmlWriter myXmlTextWriter)
        {
            myXmlTextWriter.WriteStartElement("EnvironmentVarList");
            foreach (EnvironmentVar myEnvironmentVar in this)
                myEnvironmentVar.WriteSerialization(myXmlTextWriter);
            myXmlTextWriter.WriteEndElement();
        }
    }

    public class EnvironmentVar
    {
        private string m_sName;
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        private string m_sValue;
        public string Value
        {
            get { return m_sValue; }
            set { m_sValue = value; }
        }

        /// <summary>
        /// Both Name and Value are required; a missing one makes SelectSingleNode return null, and
        /// the InnerText access throws.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            XmlDocument dom = new XmlDocument();
            dom.XmlResolver = null;
            dom.LoadXml(sXML);

            Name = dom.DocumentElement.SelectSingleNode("Name").InnerText;
            Value = dom.DocumentElement.SelectSingleNode("Value").InnerText;
        }

        public string GetSerialization()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Auto;
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb, settings);

            WriteSerialization(writer);

            writer.Flush();
            writer.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Writes an EnvironmentVar element holding Name, then Value; these element names must
        /// match what LoadSerialization selects.
        /// </summary>
        internal void WriteSerialization(XmlWriter myXmlTextWriter)
        {
            myXmlTextWriter.WriteStartElement("EnvironmentVar");

            myXmlTextWriter.WriteStartElement("Name");
            myXmlTextWriter.WriteString(Name);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteStartElement("Value");
            myXmlTextWriter.WriteString(Value);
            myXmlTextWriter.WriteEndElement();

            myXmlTextWriter.WriteEndElement();
        }
    }
}
