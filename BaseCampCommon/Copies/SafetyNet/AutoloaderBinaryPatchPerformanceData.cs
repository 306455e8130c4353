/*
 * Holds the measurements of one binary patch run: timing, how it was launched, the patch database
 * result, DLL copy and patch counts, brand, outcome and sizes. It moves these to and from XML. The
 * XmlNode constructor and GetSerialization use the same element names. Each value is written only
 * when it differs from the default the parameterless constructor sets, so an element left out on
 * write keeps that default on read. The XmlNode constructor chains to the parameterless one first,
 * which is what puts those defaults in place before any element is read. The composite performance
 * list holds these records and has each one write itself under its BinaryPatchInfo element.
 */
using System;
using System.Xml;
using CommunicatorClassLibrary;
using BaseCampOverridesLibrary;
using System.Globalization;

namespace BaseCampCommon
{
    public class AutoloaderBinaryPatchPerformanceData
    {
        /// <summary>
        /// DateTime.MinValue marks an unset time, and GetSerialization skips the element in that
        /// case.
        /// </summary>
        public DateTime StartTime;
        public DateTime EndTime;
        public bool RunningFromService;
        public bool RunFromBaseCamp;
        public bool RunWithUI;
        /// <summary>
        /// None is the unset value and is not written out; any other value travels as its integer
        /// code.
        /// </summary>
        public AutoloaderBaseCampBinaryPatchResult BinaryPatchDBResult;
        /// <summary>
        /// The four DLL counts are written only when above zero, so a zero count is absent from the
        /// XML and reads back as the constructor's 0.
        /// </summary>
        public int DLLCopySuccessCount;
        public int DLLCopyFailureCount;
        public int DLLPatchSuccessCount;
        public int DLLPatchFailureCount;
        /// <summary>
        /// Null means no brand. The element is written only when a value is present, so null
        /// survives a round trip as an absent element.
        /// </summary>
        public int? BrandID;
        public bool Successful;
        /// <summary>
        /// -1 means "not measured" for both sizes, and any other value, including 0, is written
        /// out. For example 0 KB produces a DBSizeKB element holding 0, while -1 produces no
        /// element.
        /// </summary>
        public double DBSizeKB;
        public double DLLTotalSizeKB;

        public AutoloaderBinaryPatchPerformanceData()
        {
            this.StartTime = DateTime.MinValue;
            this.EndTime = DateTime.MinValue;
            this.RunningFromService = false;
            this.RunFromBaseCamp = false;
            this.RunWithUI = false;
            this.BinaryPatchDBResult = AutoloaderBaseCampBinaryPatchResult.None;
            this.DLLCopySuccessCount = 0;
            this.DLLCopyFailureCount = 0;
            this.DLLPatchFailureCount = 0;
            this.DLLPatchSuccessCount = 0;
            this.BrandID = null;
            this.Successful = false;
            // These -1 defaults must match the != -1 checks in GetSerialization, or unmeasured
            // sizes would be written out as -1.
            this.DBSizeKB = -1;
            this.DLLTotalSizeKB = -1;
        }
        
        /// <summary>
        /// Reads each known child element of node by name, so element order does not matter. An
        /// absent element keeps the default from the chained constructor, while a present value
        /// that cannot be converted throws a FormatException from Convert.
        /// </summary>
        public AutoloaderBinaryPatchPerformanceData(XmlNode node) : this()
        {
            XmlNode valueNode = node.SelectSingleNode("StartTime");
            if (valueNode != null)
            {
                // Parsed with the invariant culture to match the invariant ToString used when
                // writing.
                this.StartTime = Convert.ToDateTime(valueNode.InnerText, CultureInfo.InvariantCulture);
            }

            valueNode = node.SelectSingleNode("EndTime");
            if (valueNode != null)
            {
                this.EndTime = Convert.ToDateTime(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
            
            valueNode = node.SelectSingleNode("RunFromBaseCamp");
            if (valueNode != null)
            {
                // Convert.ToBoolean accepts the "True"/"False" text that bool.ToString writes,
                // ignoring case.
                this.RunFromBaseCamp = Convert.ToBoolean(valueNode.InnerText);
            }
            
            valueNode = node.SelectSingleNode("RunningFromService");
            if (valueNode != null)
            {
                this.RunningFromService = Convert.ToBoolean(valueNode.InnerText);
            }
            
            valueNode = node.SelectSingleNode("RunWithUI");
            if (valueNode != null)
            {
                this.RunWithUI = Convert.ToBoolean(valueNode.InnerText);
            }
            
            valueNode = node.SelectSingleNode("BinaryPatchDBResult");
            if (valueNode != null)
            {
                // The stored integer is cast straight back to the enum; an integer that matches no
                // named member is kept as that raw value.
                BinaryPatchDBResult = (AutoloaderBaseCampBinaryPatchResult)Convert.ToInt32(valueNode.InnerText);
            }

            valueNode = node.SelectSingleNode("DLLCopySuccessCount");
            if (valueNode != null)
            {
                this.DLLCopySuccessCount = Convert.ToInt32(valueNode.InnerText);
            }
            
            valueNode = node.SelectSingleNode("DLLCopyFailureCount");
            if (valueNode != null)
            {
                this.DLLCopyFailureCount = Convert.ToInt32(valueNode.InnerText);
            }
            
            valueNode = node.SelectSingleNode("DLLPatchFailureCount");
            if (valueNode != null)
            {
                this.DLLPatchFailureCount = Convert.ToInt32(valueNode.InnerText);
            }
            
            valueNode = node.SelectSingleNode("DLLPatchSuccessCount");
            if (valueNode != null)
            {
                this.DLLPatchSuccessCount = Convert.ToInt32(valueNode.InnerText);
            }

            valueNode = node.SelectSingleNode("BrandID");
            if (valueNode != null)
            {
                // Any value present, including 0, sets BrandID, so a written 0 reads back as 0
                // rather than null.
                this.BrandID = Convert.ToInt32(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
            
            valueNode = node.SelectSingleNode("Successful");
            if (valueNode != null)
            {
                this.Successful = Convert.ToBoolean(valueNode.InnerText);
            }

            valueNode = node.SelectSingleNode("DBSizeKB");
            if (valueNode != null)
            {
                this.DBSizeKB = Convert.ToDouble(valueNode.InnerText, CultureInfo.InvariantCulture);
            }

            valueNode = node.SelectSingleNode("DLLTotalSizeKB");
            if (valueNode != null)
            {
                this.DLLTotalSizeKB = Convert.ToDouble(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
        }

	    /// <summary>
	    /// Writes one record as a single element at the writer's current position; the caller owns
	    /// the writer and any enclosing elements. The root is named
	    /// AutoloaderApplyPKPerformanceData, and the list reader takes every child node regardless
	    /// of name, so that is the name that appears under BinaryPatchInfo.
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

            // Booleans are emitted only when true. False is represented by absence, which the
            // reader maps back to the constructor's false.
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
                // The enum goes out as its integer value, so a member with value 2 becomes "2",
                // which the reader casts back.
                oWriter.WriteString(Convert.ToInt32(BinaryPatchDBResult).ToString());
                oWriter.WriteEndElement();
            }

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

            // Exact comparison with -1 works here because -1 is assigned literally and is exactly
            // representable as a double.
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

            // Closes the record element opened at the start; every child above closed its own
            // element, keeping the nesting balanced.
            oWriter.WriteEndElement();
        }
    }
}
