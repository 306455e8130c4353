/*
 * Sends error reports to a remote web service and checks whether that service responds.
 * WriteErrorRemote turns a BaseCampError into XML, encrypts it, deflate-compresses it and
 * base64-encodes it before passing the text to the Service1 proxy, whose integer reply is cast to
 * ReturnCodes. Exceptions are written only to the local log. IsAlive lets exceptions reach the
 * caller.
 */
using System;
using System.Web.Services;

using BaseCampTray.WebServices;
using BaseCampCommon;
using ReturnCodes = BaseCampCommon.ReturnCodes;
using System.Web;
using Xceed.Compression;

namespace BaseCampTray
{
    class DataAccess
    {
        public ReturnCodes WriteErrorRemote(BaseCampError Error, LogFile ErrorLog)
        {
            // Uses the built-in service address from the constants below.
            return WriteErrorRemote(Error, ErrorLog, WEB_SERVICE_URL);
        }

        public BaseCampCommon.ReturnCodes IsAlive(string WebServiceURL)
        {
            Service1 Webservice = new Service1();
            Webservice.Url = WebServiceURL;

            // The service's integer reply is cast directly, so it must match a ReturnCodes value.
            return (ReturnCodes)Webservice.IsAlive();
        }

        public ReturnCodes WriteErrorRemote(BaseCampError Error, LogFile ErrorLog, string WebServiceURL)
        {
            // Stays NetworkProblems if any step throws before the service replies.
            ReturnCodes Result = ReturnCodes.NetworkProblems;
            try
            {
                //Convert to xml
                string sXML = Error.GetSerialization();
                //Encrypt the XML
                Encryption Encrypt = new Encryption();
                byte[] byData = Encrypt.UnicodeEncrypt(sXML);
                //Compress the data
                Licenser.LicenseKey = COMPRESSION_LICENSE;
                // The steps run as encrypt, compress, then base64, so a reader must undo them in
                // the reverse order.
                byte[] Output = QuickCompression.Compress(byData, CompressionMethod.Deflated, CompressionLevel.Highest);
                //Convert to base64
                sXML = System.Convert.ToBase64String(Output);
                //Write the data
                Service1 Webservice = new Service1();
                Webservice.Url = WebServiceURL;
                Result = (ReturnCodes)Webservice.WriteErrorRemote(sXML);
            }
            catch (Exception ex)
            {
                //Not reported remotely again: that would loop.
                ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
            }
            return Result;
        }

        #region CONSTANTS
        /// <summary>
        /// Assigned to Licenser.LicenseKey before each compression call.
        /// </summary>
        const string COMPRESSION_LICENSE = "YOUR-COMPRESSION-LICENSE";

        const string WEB_SERVICE_URL = "http://basecamp.example/BaseCampWebServices/BaseCampServices.asmx";
        #endregion
    }
}
