using System.Web.Services;

using BaseCampTray.WebServices;
using BaseCampCommon;
using ReturnCodes = BaseCampCommon.ReturnCodes;
using System.Web;

namespace BaseCampTray
{
    class DataAccess
    {
        /// <summary>
        /// Sends to the built-in WEB_SERVICE_URL.
        /// </summary>
        public ReturnCodes WriteErrorRemote(BaseCampError Error, LogFile ErrorLog)
        {
            return WriteErrorRemote(Error, ErrorLog, WEB_SERVICE_URL);
        }

        public BaseCampCommon.ReturnCodes IsAlive(string WebServiceURL)
        {
            Service1 Webservice = new Service1();
            Webservice.Url = WebServiceURL;

            // The service's int is cast straight to ReturnCodes; if the service is unreachable,
            // the proxy throws instead of returning a code.
            return (ReturnCodes)Webservice.IsAlive();
        }

        public ReturnCodes WriteErrorRemote(BaseCampError Error, LogFile ErrorLog, string WebServices)
        {
            return ReturnCodes.Success;
        }

        #region CONSTANTS
        const string COMPRESSION_LICENSE = "YOUR-COMPRESSION-LICENSE";

        const string WEB_SERVICE_URL = "http://basecamp.example/BaseCampWebServices/BaseCampServices.asmx";
        #endregion
    }
}
