/*
 * Holds the measurements of one binary patch run (start and end times, how the run was started,
 * the database result, copy and patch counts, brand and sizes) and moves them to and from XML. The
 * parameterless constructor sets a default for every field. GetSerialization writes a field only
 * when it holds a set value: a time after DateTime.MinValue, true, a result other than None, a
 * positive count, a brand, or a size other than -1. The XmlNode constructor applies the defaults
 * first and then overwrites only the fields whose element is present, so a value left at its
 * default is omitted on write and restored on read. AutoloaderPerformanceData writes each instance
 * inside its BinaryPatchInfo element and rebuilds it through the XmlNode constructor.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

namespace BaseCampCommon
{
    public class AutoloaderBinaryPatchPerformanceData
    {
        /// <summary>
        /// DateTime.MinValue marks a time as not recorded, and such a time is not written.
        /// </summary>
        public DateTime StartTime;
        public DateTime EndTime;
        public Boolean RunningFromService;
        public Boolean RunFromBaseCamp;
        public Boolean RunWithUI;
        public AutoloaderBaseCampBinaryPatchResult BinaryPatchDBResult;
        public int DLLCopySuccessCount;
        public int DLLCopyFailureCount;
        public int DLLPatchSuccessCount;
        public int DLLPatchFailureCount;
        /// <summary>
        /// Null means no brand; a non-null value is written in invariant digits.
        /// </summary>
        public int? BrandID;
        public Boolean Successful;
        /// <summary>
        /// The constructor's -1 marks a size as not measured and is the only value GetSerialization
        /// leaves out; any other number is written, negative ones included.
        /// </summary>
        public Double DBSizeKB;            // Size of DB in KB
        public Double DLLTotalSizeKB;      // Size of all DLL files in KB

        public AutoloaderBinaryPatchPerformanceData()
        {
            // These defaults are what GetSerialization compares against, so changing one means
            // changing the matching check there.
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            RunningFromService = false;
            RunFromBaseCamp = false;
            RunWithUI = false;
            BinaryPatchDBResult = AutoloaderBaseCampBinaryPatchResult.None;
            DLLCopySuccessCount = 0;
            DLLCopyFailureCount = 0;
            DLLPatchFailureCount = 0;
            DLLPatchSuccessCount = 0;
            BrandID = null;
            Successful = false;
            DBSizeKB = -1;
            DLLTotalSizeKB = -1;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so each element that is absent keeps its
        /// default. Only children of node are searched by name and the node's own name is not
        /// checked, so the AutoloaderApplyPKPerformanceData element that GetSerialization writes
        /// loads here. Text that cannot be converted makes the Convert call throw, and the
        /// constructor fails.
        /// </summary>
        public AutoloaderBinaryPatchPerformanceData(XmlNode node) : this()
        {
            XmlNode child;
            
            child = node.SelectSingleNode("StartTime");
            // Reads the invariant general format that GetSerialization writes; that format has no
            // fractional seconds, so milliseconds are lost on a round trip.
            if (child != null) StartTime = Convert.ToDateTime(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("EndTime");
            if (child != null) EndTime = Convert.ToDateTime(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("RunFromBaseCamp");
            if (child != null) RunFromBaseCamp = Convert.ToBoolean(child.InnerText);

            child = node.SelectSingleNode("RunningFromService");
            if (child != null) RunningFromService = Convert.ToBoolean(child.InnerText);

            child = node.SelectSingleNode("RunWithUI");
            if (child != null) RunWithUI = Convert.ToBoolean(child.InnerText);

            child = node.SelectSingleNode("BinaryPatchDBResult");
            // The stored integer is cast without checking that it names a member, so an unknown
            // number is kept as that raw enum value.
            if (child != null) BinaryPatchDBResult = (AutoloaderBaseCampBinaryPatchResult)Convert.ToInt32(child.InnerText);

            child = node.SelectSingleNode("DLLCopySuccessCount");
            if (child != null) DLLCopySuccessCount = Convert.ToInt32(child.InnerText);

            child = node.SelectSingleNode("DLLCopyFailureCount");
            if (child != null) DLLCopyFailureCount = Convert.ToInt32(child.InnerText);

            child = node.SelectSingleNode("DLLPatchFailureCount");
            if (child != null) DLLPatchFailureCount = Convert.ToInt32(child.InnerText);

            child = node.SelectSingleNode("DLLPatchSuccessCount");
            if (child != null) DLLPatchSuccessCount = Convert.ToInt32(child.InnerText);

            child = node.SelectSingleNode("BrandID");
            if (child != null) BrandID = Convert.ToInt32(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("Successful");
            if (child != null) Successful = Convert.ToBoolean(child.InnerText);

            child = node.SelectSingleNode("DBSizeKB");
            if (child != null) DBSizeKB = Convert.ToDouble(child.InnerText, CultureInfo.InvariantCulture);

            child = node.SelectSingleNode("DLLTotalSizeKB");
            if (child != null) DLLTotalSizeKB = Convert.ToDouble(child.InnerText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes one element whose children appear only for set values. For example, if only
        /// Successful is true and DBSizeKB is 2048.5, the output holds just Successful with True
        /// and DBSizeKB with 2048.5. Booleans are written only when true, because false is their
        /// default and the reader restores it.
        /// </summary>
        public void GetSerialization(XmlWriter oWriter)
        {
            oWriter.WriteStartElement("AutoloaderApplyPKPerformanceData");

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

			if (RunningFromService)
			{
				oWriter.WriteStartElement("RunningFromService");
				oWriter.WriteString(RunningFromService.ToString());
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

			if (BinaryPatchDBResult != AutoloaderBaseCampBinaryPatchResult.None)
			{
				oWriter.WriteStartElement("BinaryPatchDBResult");
				oWriter.WriteString(Convert.ToInt32(BinaryPatchDBResult).ToString());
				oWriter.WriteEndElement();
			}

			// Counts are written only when above zero, so a negative count is left out and reloads
			// as 0.
			if (DLLCopySuccessCount > 0)
			{
				oWriter.WriteStartElement("DLLCopySuccessCount");
				oWriter.WriteString(DLLCopySuccessCount.ToString());
				oWriter.WriteEndElement();
			}

			if (DLLCopyFailureCount > 0)
			{
				oWriter.WriteStartElement("DLLCopyFailureCount");
				oWriter.WriteString(DLLCopyFailureCount.ToString());
				oWriter.WriteEndElement();
			}

			if (DLLPatchFailureCount > 0)
			{
				oWriter.WriteStartElement("DLLPatchFailureCount");
				oWriter.WriteString(DLLPatchFailureCount.ToString());
				oWriter.WriteEndElement();
			}

			if (DLLPatchSuccessCount > 0)
			{
				oWriter.WriteStartElement("DLLPatchSuccessCount");
				oWriter.WriteString(DLLPatchSuccessCount.ToString());
				oWriter.WriteEndElement();
			}

			if (BrandID != null)
			{
				oWriter.WriteStartElement("BrandID");
				oWriter.WriteString(BrandID.Value.ToString(CultureInfo.InvariantCulture));
				oWriter.WriteEndElement();
			}

			if (Successful)
			{
				oWriter.WriteStartElement("Successful");
				oWriter.WriteString(Successful.ToString());
				oWriter.WriteEndElement();
			}

			// This is an exact comparison against the -1 default, so any other value, even
			// -1.0000001, is written.
			if (DBSizeKB != -1)
			{
				oWriter.WriteStartElement("DBSizeKB");
				oWriter.WriteString(DBSizeKB.ToString(CultureInfo.InvariantCulture));
				oWriter.WriteEndElement();
			}

			if (DLLTotalSizeKB != -1)
			{
				oWriter.WriteStartElement("DLLTotalSizeKB");
				oWriter.WriteString(DLLTotalSizeKB.ToString(CultureInfo.InvariantCulture));
				oWriter.WriteEndElement();
			}

			oWriter.WriteEndElement();
        }
    }
}
