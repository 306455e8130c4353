/*
 * Holds the measurements of one autoloader download and converts them to and from XML. These cover
 * start and end times, download size and average transfer rate, kilobytes from cache versus web
 * services, cache type, launch mode, chunk count, brand and whether it was a binary patch.
 * GetSerialization writes an element per value only when it differs from its default, and
 * LoadSerialization reads the same element names back. LoadSerialization can start from a string,
 * which is parsed and handed to the XmlNode overload, or directly from a node, which is how the
 * composite list loads each record under its Children element. Loading only overwrites values
 * whose elements are present, so defaults for omitted elements come from the constructor of a
 * fresh instance.
 */
using System;
using System.Xml;
using CommunicatorClassLibrary;
using BaseCampOverridesLibrary;
using System.Globalization;

namespace BaseCampCommon 
{
    public class AutoloaderDownloadPerformanceData
    {
        private DateTime m_dtStartTime;
        private DateTime m_dtEndTime;
        private double m_dAutoloaderDownloadSize;
        private double m_dAutoloaderDownloadAvgTransferRate;
        private bool m_bRunningFromService;
        /// <summary>
        /// Kilobytes served from the local cache, paired with the web services total below; both
        /// are written only when above zero.
        /// </summary>
        private double m_dTotalFilesKBFromCache;
        private double m_dTotalFilesKBFromWebServices;
        /// <summary>
        /// Kept as the enum in memory but serialized as its integer code.
        /// </summary>
        private CacheTypes m_eCacheType;
        private bool m_bRunFromBaseCamp;
        private bool m_bRunWithUI;
        /// <summary>
        /// Zero chunks is treated as unset and is not written.
        /// </summary>
        private int m_iTotalChunks;

        public DateTime StartTime
         {
             get { return m_dtStartTime; }
             set { m_dtStartTime = value; }
         }
         
         public DateTime EndTime
         {
             get { return m_dtEndTime; }
             set { m_dtEndTime = value; }
         }
         
         public double AutoloaderDownloadSize
         {
             get { return m_dAutoloaderDownloadSize; }
             set { m_dAutoloaderDownloadSize = value; }
         }
         
         public double AutoloaderDownloadAvgTransferRate
         {
             get { return m_dAutoloaderDownloadAvgTransferRate; }
             set { m_dAutoloaderDownloadAvgTransferRate = value; }
         }
         
         public bool RunningFromService
         {
             get { return m_bRunningFromService; }
             set { m_bRunningFromService = value; }
         }
         
         /// <summary>
         /// The property names use "Totals" while the fields use "Total"; the XML element names
         /// follow the property names, so renaming a property would break existing files.
         /// </summary>
         public double TotalsFilesKBFromCache
         {
             get { return m_dTotalFilesKBFromCache; }
             set { m_dTotalFilesKBFromCache = value; }
         }
         
         public double TotalsFilesKBFromWebServices
         {
             get { return m_dTotalFilesKBFromWebServices; }
             set { m_dTotalFilesKBFromWebServices = value; }
         }
         
         public CacheTypes CacheType
         {
             get { return m_eCacheType; }
             set { m_eCacheType = value; }
         }
         
         public bool RunFromBaseCamp
         {
             get { return m_bRunFromBaseCamp; }
             set { m_bRunFromBaseCamp = value; }
         }

         public bool RunWithUI
         {
             get { return m_bRunWithUI; }
             set { m_bRunWithUI = value; }
         }

         public int TotalChunks
         {
             get { return m_iTotalChunks; }
             set { m_iTotalChunks = value; }
         }

        /// <summary>
        /// Nullable so that "unknown" can be told apart from a real value; each of these two is
        /// written only when it has a value.
        /// </summary>
        public int? BrandID { get; set; }
        public bool? IsBinaryPatch { get; set; }
        
        /// <summary>
        /// Sets the defaults that GetSerialization treats as unset: MinValue times, zero sizes,
        /// rates and counts, CacheTypes.None, false flags and null for the nullable properties.
        /// </summary>
        public AutoloaderDownloadPerformanceData()
        {
            this.StartTime = DateTime.MinValue;
            this.EndTime = DateTime.MinValue;
            this.AutoloaderDownloadSize = 0;
            this.AutoloaderDownloadAvgTransferRate = 0;
            this.RunningFromService = false;
            this.TotalsFilesKBFromCache = 0;
            this.TotalsFilesKBFromWebServices = 0;
            this.CacheType = CacheTypes.None;
            this.RunFromBaseCamp = false;
            this.RunWithUI = false;
            this.TotalChunks = 0;
            this.BrandID = null;
            this.IsBinaryPatch = null;
        }

        /// <summary>
        /// Writes one download record as an AutoloaderPerformanceData element. The writer belongs
        /// to the caller, who may wrap several records in a parent element.
        /// </summary>
        public void GetSerialization(XmlWriter oWriter)
        {
            oWriter.WriteStartElement("AutoloaderPerformanceData");
            if (StartTime != DateTime.MinValue)
            {
                oWriter.WriteStartElement("StartTime");
                oWriter.WriteString(StartTime.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            if (EndTime != DateTime.MinValue)
            {
                oWriter.WriteStartElement("EndTime");
                oWriter.WriteString(EndTime.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            // Sizes, rates and KB totals are written only when strictly positive, so 0 and any
            // negative value are both left out and read back as the constructor's 0.
            if (AutoloaderDownloadSize > 0)
            {
                oWriter.WriteStartElement("AutoloaderDownloadSize");
                oWriter.WriteString(AutoloaderDownloadSize.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            if (AutoloaderDownloadAvgTransferRate > 0)
            {
                oWriter.WriteStartElement("AutoloaderDownloadAvgTransferRate");
                oWriter.WriteString(AutoloaderDownloadAvgTransferRate.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            if (RunningFromService)
            {
                oWriter.WriteStartElement("RunningFromService");
                oWriter.WriteString(RunningFromService.ToString());
                oWriter.WriteEndElement();
            }

            if (TotalsFilesKBFromCache > 0)
            {
                oWriter.WriteStartElement("TotalsFilesKBFromCache");
                oWriter.WriteString(TotalsFilesKBFromCache.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            if (TotalsFilesKBFromWebServices > 0)
            {
                oWriter.WriteStartElement("TotalsFilesKBFromWebServices");
                oWriter.WriteString(TotalsFilesKBFromWebServices.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            // CacheTypes.None is the unset value. Other members go out as their integer code in
            // the invariant culture, so a member with value 1 becomes "1".
            if (CacheType != CacheTypes.None)
            {
                oWriter.WriteStartElement("CacheType");
                oWriter.WriteString(((int)CacheType).ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            if (RunFromBaseCamp)
            {
                oWriter.WriteStartElement("RunFromBaseCamp");
                oWriter.WriteString(RunFromBaseCamp.ToString());
                oWriter.WriteEndElement();
            }

            if (RunWithUI)
            {
                oWriter.WriteStartElement("RunWithUI");
                oWriter.WriteString(RunWithUI.ToString());
                oWriter.WriteEndElement();
            }

            if (TotalChunks > 0)
            {
                oWriter.WriteStartElement("TotalChunks");
                oWriter.WriteString(TotalChunks.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            if (BrandID != null)
            {
                oWriter.WriteStartElement("BrandID");
                oWriter.WriteString(BrandID.Value.ToString(CultureInfo.InvariantCulture));
                oWriter.WriteEndElement();
            }

            // The nullable bool is written as "True" or "False" whenever it has a value. Unlike
            // the plain flags above, an explicit false is kept.
            if (IsBinaryPatch != null)
            {
                oWriter.WriteStartElement("IsBinaryPatch");
                oWriter.WriteString(IsBinaryPatch.Value.ToString());
                oWriter.WriteEndElement();
            }

            oWriter.WriteEndElement();
        }


        /// <summary>
        /// Parses a standalone XML string whose document element is one record and reads it with
        /// the node overload; malformed XML throws an XmlException from LoadXml.
        /// </summary>
        public void LoadSerialization(string serialization)
        {
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced in the string are not
            // fetched during parsing.
            xdoc.XmlResolver = null;
            xdoc.LoadXml(serialization);

            LoadSerialization(xdoc.DocumentElement);
        }

        /// <summary>
        /// Looks up each value by element name directly under node, so element order is irrelevant
        /// and unknown elements are ignored. Only present elements change a property. A present
        /// element whose text cannot be converted throws a FormatException and leaves the remaining
        /// properties unread.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode valueNode = node.SelectSingleNode("StartTime");
            if (valueNode != null)
            {
                // Invariant parsing matches the invariant formatting in GetSerialization, so the
                // round trip does not depend on the machine's culture.
                this.StartTime = Convert.ToDateTime(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
            
            valueNode = node.SelectSingleNode("EndTime");
            if (valueNode != null)
            {
                this.EndTime = Convert.ToDateTime(valueNode.InnerText, CultureInfo.InvariantCulture);
            }

            valueNode = node.SelectSingleNode("AutoloaderDownloadSize");
            if (valueNode != null)
            {
                this.AutoloaderDownloadSize = Convert.ToDouble(valueNode.InnerText, CultureInfo.InvariantCulture);
            }

            valueNode = node.SelectSingleNode("AutoloaderDownloadAvgTransferRate");
            if (valueNode != null)
            {
                this.AutoloaderDownloadAvgTransferRate = Convert.ToDouble(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
            
            valueNode = node.SelectSingleNode("RunningFromService");
            if (valueNode != null)
            {
                this.RunningFromService = Convert.ToBoolean(valueNode.InnerText);
            }
            
            valueNode = node.SelectSingleNode("TotalsFilesKBFromCache");
            if (valueNode != null)
            {
                this.TotalsFilesKBFromCache = Convert.ToDouble(valueNode.InnerText, CultureInfo.InvariantCulture);
            }

            valueNode = node.SelectSingleNode("TotalsFilesKBFromWebServices");
            if (valueNode != null)
            {
                this.TotalsFilesKBFromWebServices = Convert.ToDouble(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
            
            valueNode = node.SelectSingleNode("CacheType");
            if (valueNode != null)
            {
                // The integer is cast to CacheTypes as is; a value that names no member is kept as
                // that raw number.
                this.CacheType = (CacheTypes)Convert.ToInt32(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
            
            valueNode = node.SelectSingleNode("RunFromBaseCamp");
            if (valueNode != null)
            {
                this.RunFromBaseCamp = Convert.ToBoolean(valueNode.InnerText);
            }
            
            valueNode = node.SelectSingleNode("RunWithUI");
            if (valueNode != null)
            {
                this.RunWithUI = Convert.ToBoolean(valueNode.InnerText);
            }

            valueNode = node.SelectSingleNode("TotalChunks");
            if (valueNode != null)
            {
                this.TotalChunks = Convert.ToInt32(valueNode.InnerText, CultureInfo.InvariantCulture);
            }

            valueNode = node.SelectSingleNode("BrandID");
            if (valueNode != null)
            {
                // A present BrandID element always yields a value, including 0; only an absent
                // element leaves it null.
                this.BrandID = Convert.ToInt32(valueNode.InnerText, CultureInfo.InvariantCulture);
            }

            valueNode = node.SelectSingleNode("IsBinaryPatch");
            if (valueNode != null)
            {
                // A present element turns IsBinaryPatch from null into a definite true or false.
                this.IsBinaryPatch = Convert.ToBoolean(valueNode.InnerText);
            }
        }
    }
}
