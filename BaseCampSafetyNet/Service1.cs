/*
 * Calls the BaseCamp SOAP service over HTTP from SafetyNet. There are two operations: a liveness
 * check, and a request that returns the BaseCamp files as uncompressed XML. Each method passes its
 * operation name and arguments to Invoke from SoapHttpClientProtocol. It then reads the
 * ReturnCodes value and any returned parameters back out of the result array by position.
 */
namespace BaseCampSafetyNet.WebServices {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Proxy of the BaseCamp web service, in the style wsdl.exe generates: the operations SafetyNet calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Service1Soap", Namespace="http://tempuri.org/")]
    public partial class Service1 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Service1() {
            // The default endpoint; callers can set Url to another address before making a call.
            this.Url = "http://services.example/BaseCampWebServices/BaseCampServices.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/IsAlive", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes IsAlive() {
            // The operation takes no arguments, so an empty array is sent; results[0] holds the
            // service's return value.
            object[] results = this.Invoke("IsAlive", new object[] {});
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/LoadAllBaseCampFilesUncompressed", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseCampCommon.ReturnCodes LoadAllBaseCampFilesUncompressed(ref string sXML) {
            // sXML is sent as the request value and also comes back, because the parameter is by
            // reference.
            object[] results = this.Invoke("LoadAllBaseCampFilesUncompressed", new object[] {
                        sXML});
            // Invoke puts the return value at index 0 and the by-reference values after it, so the
            // updated XML is at index 1.
            sXML = ((string)(results[1]));
            return ((BaseCampCommon.ReturnCodes)(results[0]));
        }
    }
}
