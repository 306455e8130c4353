/*
 * Calls the BaseCamp SOAP service over HTTP from the service process. Each method sends one named
 * operation through SoapHttpClientProtocol.Invoke and gets back an object array. Index 0 always
 * holds the ReturnCodes result. Any ref or out parameters follow at index 1 and up, in the order
 * they are declared. The operations fall into a few groups: loading files and licenses as XML,
 * sending performance data and error reports, and keeping a per-application run count. That count
 * is read with GetMaxSimultaneousRunsForAppName and changed with IncrementCurrentCount and
 * DecrementCurrentCount, so callers that increment should also decrement. Every call blocks until
 * the response arrives. A SOAP fault or transport failure surfaces as an exception from Invoke,
 * not as a return code.
 */
namespace BaseCampService.WebServices {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Proxy of the BaseCamp web service, in the style wsdl.exe generates: the operations the service calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Service1Soap", Namespace="http://tempuri.org/")]
    public partial class Service1 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Service1() {
            // The default endpoint; it can be changed through Url before any call.
            this.Url = "http://services.example/BaseCampWebServices/BaseCampServices.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/LoadAutoloaderFiles", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes LoadAutoloaderFiles(ref string sXML) {
            // sXML goes out in the request and is replaced on return, so the caller's variable
            // ends up holding the response text.
            object[] results = this.Invoke("LoadAutoloaderFiles", new object[] {
                        sXML});
            // The returned XML is at index 1 because index 0 is reserved for the ReturnCodes
            // result.
            sXML = ((string)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/LoadBaseCampFiles", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes LoadBaseCampFiles(ref string sXML, bool ForCompare, string[] FilesNeeded, System.Guid InstallGuid, string ServiceVersion, string TrayVersion) {
            // The arguments are sent in this order, matching the declared parameters of the
            // operation. Only sXML comes back, because it is the only ref parameter.
            object[] results = this.Invoke("LoadBaseCampFiles", new object[] {
                        sXML,
                        ForCompare,
                        FilesNeeded,
                        InstallGuid,
                        ServiceVersion,
                        TrayVersion});
            // FilesNeeded, the GUID and the version strings are input only and are not read back;
            // the caller's sXML is overwritten with index 1.
            sXML = ((string)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetBaseCampIntegrationLicense", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes GetBaseCampIntegrationLicense(ref string sXML, System.Guid InstallGuid) {
            // The install GUID goes with the request, and the license text comes back through
            // sXML.
            object[] results = this.Invoke("GetBaseCampIntegrationLicense", new object[] {
                        sXML,
                        InstallGuid});
            sXML = ((string)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/LoadBaseCampIntegrationFiles", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes LoadBaseCampIntegrationFiles(ref string sXML, bool ForCompare, string[] FilesNeeded, System.Guid InstallGuid) {
            // This has the same shape as LoadBaseCampFiles but without the two version strings.
            // sXML is again the only value read back.
            object[] results = this.Invoke("LoadBaseCampIntegrationFiles", new object[] {
                        sXML,
                        ForCompare,
                        FilesNeeded,
                        InstallGuid});
            sXML = ((string)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IsAlive", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes IsAlive() {
            // Nothing is sent; the call only confirms that the service answers and reports a code.
            object[] results = this.Invoke("IsAlive", new object[] {});
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SendPerformanceData", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes SendPerformanceData(string sXML) {
            // sXML is passed by value here, so the caller's string is never changed, and only the
            // ReturnCodes result is read.
            object[] results = this.Invoke("SendPerformanceData", new object[] {
                        sXML});
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ApplicationErrorLoggingEnabled", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes ApplicationErrorLoggingEnabled(string AppName, ref int Percent) {
            // Percent is by reference, so its current value is sent along with AppName and then
            // replaced by the service's value.
            object[] results = this.Invoke("ApplicationErrorLoggingEnabled", new object[] {
                        AppName,
                        Percent});
            // After the call, Percent holds the value at index 1, whatever the caller passed in.
            Percent = ((int)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WriteApplicationErrorRemote", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes WriteApplicationErrorRemote(string sXML) {
            // This is a one-way report; only the code at index 0 is read.
            object[] results = this.Invoke("WriteApplicationErrorRemote", new object[] {
                        sXML});
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DoesPerformanceDataExist", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes DoesPerformanceDataExist(string sXML, ref bool DataExists) {
            // DataExists is sent with its incoming value and then overwritten by the response.
            object[] results = this.Invoke("DoesPerformanceDataExist", new object[] {
                        sXML,
                        DataExists});
            // The flag from the service is at index 1, right after the return code.
            DataExists = ((bool)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMaxSimultaneousRunsForAppName", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes GetMaxSimultaneousRunsForAppName(string AppName, out int MaxRuns, out int CurrentCount) {
            // MaxRuns and CurrentCount are out parameters, so only AppName is sent. Both values
            // are read back in their declared order.
            object[] results = this.Invoke("GetMaxSimultaneousRunsForAppName", new object[] {
                        AppName});
            // Index 1 maps to MaxRuns and index 2 to CurrentCount. Swapping the parameter order
            // would swap the two values.
            MaxRuns = ((int)(results[1]));
            CurrentCount = ((int)(results[2]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IncrementCurrentCount", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes IncrementCurrentCount(string AppName) {
            // This raises the service-side run count for AppName; only the return code comes back,
            // not the new count.
            object[] results = this.Invoke("IncrementCurrentCount", new object[] {
                        AppName});
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DecrementCurrentCount", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes DecrementCurrentCount(string AppName) {
            // This is the counterpart of IncrementCurrentCount for the same AppName. Callers that
            // skip it after a run leave the shared count too high.
            object[] results = this.Invoke("DecrementCurrentCount", new object[] {
                        AppName});
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WriteRemoteMessage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes WriteRemoteMessage(System.Guid InstallGuid, string Message) {
            // The GUID and message are sent as two inputs; nothing but the code is returned.
            object[] results = this.Invoke("WriteRemoteMessage", new object[] {
                        InstallGuid,
                        Message});
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AutoloaderConfigOverridesGetRecordsByAppName", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes AutoloaderConfigOverridesGetRecordsByAppName(string AppName, out string sXML) {
            // sXML is an out parameter, so only AppName is sent; the override records come back at
            // index 1.
            object[] results = this.Invoke("AutoloaderConfigOverridesGetRecordsByAppName", new object[] {
                        AppName});
            sXML = ((string)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetUseBackupStatus", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes GetUseBackupStatus(System.Guid InstallGuid, string AppName, out bool UseBackup) {
            // Both the install GUID and AppName are sent. UseBackup is out only and takes the
            // service's answer.
            object[] results = this.Invoke("GetUseBackupStatus", new object[] {
                        InstallGuid,
                        AppName});
            // The flag is at index 1; the caller has no input value for it.
            UseBackup = ((bool)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WriteErrorRemote", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes WriteErrorRemote(string sXML) {
            // The error XML is sent by value; the method returns only the service's code.
            object[] results = this.Invoke("WriteErrorRemote", new object[] {
                        sXML});
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
    }
}
