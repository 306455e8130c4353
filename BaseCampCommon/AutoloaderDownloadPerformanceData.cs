/*
 * Records the figures for one autoloader download and converts them to and from XML. The figures
 * are start and end times, download size and average transfer rate, the two kilobyte totals for
 * cache and web services, the cache type, chunk count, brand and a binary patch flag.
 * GetSerialization writes a child element only when a property holds a set value, judged against
 * the defaults in the constructor. LoadSerialization takes either a string or an already parsed
 * node and sets only the properties whose element is present. AutoloaderPerformanceData writes
 * each entry under its Children element and, when reading back, calls LoadSerialization on a fresh
 * instance for each child.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using System.Windows.Forms;
using System.Globalization;

namespace BaseCampCommon
{
  public  class AutoloaderDownloadPerformanceData
    {
        private DateTime m_dtStartTime;

        /// <summary>
        /// DateTime.MinValue, the constructor default, marks the time as not recorded and keeps it
        /// out of the XML.
        /// </summary>
        public DateTime StartTime
        {
            get { return m_dtStartTime; }
            set { m_dtStartTime = value; }
        }

        private DateTime m_dtEndTime;

        public DateTime EndTime
        {
            get { return m_dtEndTime; }
            set { m_dtEndTime = value; }
        }

        /// <summary>
        /// Only values above zero are written, so 0 or a negative size is left out and reloads as 0
        /// on a fresh instance.
        /// </summary>
        private double m_dAutoloaderDownloadSize;

        public double AutoloaderDownloadSize
        {
            get { return m_dAutoloaderDownloadSize; }
            set { m_dAutoloaderDownloadSize = value; }
        }

        private double m_dAutoloaderDownloadAvgTransferRate;

        public double AutoloaderDownloadAvgTransferRate
        {
            get { return m_dAutoloaderDownloadAvgTransferRate; }
            set { m_dAutoloaderDownloadAvgTransferRate = value; }
        }

        private Boolean m_bRunningFromService;

        public Boolean RunningFromService
        {
            get { return m_bRunningFromService; }
            set { m_bRunningFromService = value; }
        }

        /// <summary>
        /// Backs TotalsFilesKBFromCache. The property and element names carry the extra s, and the
        /// element name must match in both GetSerialization and LoadSerialization.
        /// </summary>
        private double m_dTotalFilesKBFromCache;

        public double TotalsFilesKBFromCache
        {
            get { return m_dTotalFilesKBFromCache; }
            set { m_dTotalFilesKBFromCache = value; }
        }

        private double m_dTotalFilesKBFromWebServices;

        public double TotalsFilesKBFromWebServices
        {
            get { return m_dTotalFilesKBFromWebServices; }
            set { m_dTotalFilesKBFromWebServices = value; }
        }

        /// <summary>
        /// None is the default and is never written; any other value is stored as its integer.
        /// </summary>
        private CacheTypes m_eCacheType;

        public CacheTypes CacheType
        {
            get { return m_eCacheType; }
            set { m_eCacheType = value; }
        }

        private Boolean m_bRunFromBaseCamp;

        public Boolean RunFromBaseCamp
        {
            get { return m_bRunFromBaseCamp; }
            set { m_bRunFromBaseCamp = value; }
        }

        private Boolean m_bRunWithUI;

        public Boolean RunWithUI
        {
            get { return m_bRunWithUI; }
            set { m_bRunWithUI = value; }
        }

        private Int32 m_iTotalChunks;

        public Int32 TotalChunks
        {
            get { return m_iTotalChunks; }
            set { m_iTotalChunks = value; }
        }

        /// <summary>
        /// Null means unknown and is not written.
        /// </summary>
        public int? BrandID { get; set; }
        /// <summary>
        /// Unlike the plain booleans, this is written whenever it is set, so an explicit false
        /// survives a round trip as false rather than null.
        /// </summary>
        public bool? IsBinaryPatch { get; set; }

        /// <summary>
        /// These defaults are the values GetSerialization treats as unset, so they must stay in
        /// step with the checks there.
        /// </summary>
        public AutoloaderDownloadPerformanceData()
        {
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            AutoloaderDownloadSize = 0;
            AutoloaderDownloadAvgTransferRate = 0;
            RunningFromService = false;
            TotalsFilesKBFromCache = 0;
            TotalsFilesKBFromWebServices = 0;
            CacheType = CacheTypes.None;
            RunFromBaseCamp = false;
            RunWithUI = false;
            TotalChunks = 0;
            BrandID = null;
            IsBinaryPatch = null;
        }

        /// <summary>
        /// Writes the name and value of the set properties
        /// of this instance of a class to the given writer.
        /// </summary>
        public void GetSerialization(XmlWriter oWriter)
        {
            // Appends one element to the caller's writer; the caller owns the writer and must
            // flush or close it.
            oWriter.WriteStartElement("AutoloaderPerformanceData");

            // Dates use the invariant general format, which has no fractional seconds, so
            // milliseconds are lost when the value is read back.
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

            // The enum is written as its integer, so renumbering CacheTypes members would change
            // what stored data means when it is reloaded.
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

            if (IsBinaryPatch != null)
            {
                oWriter.WriteStartElement("IsBinaryPatch");
                // Written with bool.ToString as True or False, which Convert.ToBoolean reads back
                // regardless of case.
                oWriter.WriteString(IsBinaryPatch.Value.ToString());
                oWriter.WriteEndElement();
            }

            oWriter.WriteEndElement();
        }

        /// <summary>
        /// XmlResolver is null, so the parser fetches no external entities or DTDs. The root
        /// element is passed on, and its name is not checked.
        /// </summary>
        public void LoadSerialization(string serialization)
        {
            XmlDocument docXml = new XmlDocument();
            docXml.XmlResolver = null;
            docXml.LoadXml(serialization);

            LoadSerialization(docXml.DocumentElement);
        }

        /// <summary>
        /// Unlike the binary patch data, this does not reset first: a property whose element is
        /// absent keeps its current value, so loading into a reused instance can mix old and new
        /// values. A present element whose text cannot be converted throws from Convert, and the
        /// properties set before it stay changed.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode child;

            child = node.SelectSingleNode("StartTime");
            if (child != null) StartTime = Convert.ToDateTime(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("EndTime");
            if (child != null) EndTime = Convert.ToDateTime(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("AutoloaderDownloadSize");
            if (child != null) AutoloaderDownloadSize = Convert.ToDouble(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("AutoloaderDownloadAvgTransferRate");
            if (child != null) AutoloaderDownloadAvgTransferRate = Convert.ToDouble(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("RunningFromService");
            if (child != null) RunningFromService = Convert.ToBoolean(child.InnerText);

            child = node.SelectSingleNode("TotalsFilesKBFromCache");
            if (child != null) TotalsFilesKBFromCache = Convert.ToDouble(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("TotalsFilesKBFromWebServices");
            if (child != null) TotalsFilesKBFromWebServices = Convert.ToDouble(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("CacheType");
            // An integer with no named CacheTypes member is kept as that raw value.
            if (child != null) CacheType = (CacheTypes)Convert.ToInt32(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("RunFromBaseCamp");
            if (child != null) RunFromBaseCamp = Convert.ToBoolean(child.InnerText);

            child = node.SelectSingleNode("RunWithUI");
            if (child != null) RunWithUI = Convert.ToBoolean(child.InnerText);

            child = node.SelectSingleNode("TotalChunks");
            if (child != null) TotalChunks = Convert.ToInt32(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("BrandID");
            if (child != null)
            {
                BrandID = Convert.ToInt32(child.InnerText, CultureInfo.InvariantCulture);
            }

            child = node.SelectSingleNode("IsBinaryPatch");
            // Only a present element sets the flag; otherwise it keeps its current value, which is
            // null on a new instance.
            if (child != null) IsBinaryPatch = Convert.ToBoolean(child.InnerText);
        }
    }
}
