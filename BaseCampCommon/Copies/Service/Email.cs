/*
 * Sends an email by posting its fields as a form to a relay page, and reads the reply text as
 * success or failure. Each constructor fixes the relay address and a header naming the machine,
 * plus the Base Camp Guid when one is given; SendMail puts that header before every body. When a
 * send fails, the caller's delegate gets the same EmailData so it can be queued.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Xml.XPath;

namespace BaseCampCommon
{
    public class Email
    {
        #region Delegates
        public delegate void AddEmailMessageToQueue(EmailData data);        
        #endregion

        #region Constants
        /// <summary>
        /// Sent unencoded as the PassKey form field on every request, unlike the other fields,
        /// which are HTML-encoded.
        /// </summary>
        private const string m_sPassKey = "<PASS_KEY>";
        #endregion

        #region Private Members
        private string m_sURL;
        private string m_sEmailHeader = string.Empty;
        #endregion

        #region Constructors
        public Email() : this(Guid.Empty) {}

        public Email(Guid basecampGUID) : this(basecampGUID, "http://mailrelay.example/SendEmail.aspx") {}

        /// <summary>
        /// With Guid.Empty the header is the machine line plus a blank line; otherwise a Base Camp
        /// Guid line comes before the blank line.
        /// </summary>
        public Email(Guid basecampGUID, string URL)
        {
            m_sURL = URL;

            // Initialize EmailHeader
            if (basecampGUID == Guid.Empty)
                m_sEmailHeader = "Computer Name: " + Environment.MachineName + "\n\n";
            else
                m_sEmailHeader = "Computer Name: " + Environment.MachineName + "\n" +
                    "Base Camp Guid: " + basecampGUID.ToString() + "\n\n";
        }
        #endregion

        #region Public Members
        public Exception Error { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true only when the reply starts with "true", ignoring case. Error is cleared on
        /// entry and holds any exception thrown during this call.
        /// </summary>
        public bool SendMail(EmailData emailData, AddEmailMessageToQueue emailQueueDelegate) 
        {
            bool ret = false;
            Error = null;
            try
            {
                // Creat a post data request
                WebPostRequest request = new WebPostRequest(m_sURL);
                request.Add("PassKey", m_sPassKey);
                request.Add("To", HttpUtility.HtmlEncode(ConvertStringToCommaDelimited(emailData.To)));
                request.Add("From", HttpUtility.HtmlEncode(emailData.From));
                request.Add("Subject", HttpUtility.HtmlEncode(emailData.Subject));
                request.Add("Body", HttpUtility.HtmlEncode(m_sEmailHeader + emailData.Body));
                // Get Response and parse for success or fail.
                string response = request.GetResponse();
                if (response.StartsWith("true", StringComparison.InvariantCultureIgnoreCase))
                    ret = true;
            }
            catch(Exception ex)
            {
                Error = ex;
            }

            // A thrown exception and a non-true reply both count as failure, so the delegate runs
            // for either; a null delegate just skips queueing.
            if (!ret && emailQueueDelegate != null)
                emailQueueDelegate(emailData);

            return ret;
        } 
        #endregion

        #region Private Methods

        /// <summary>
        /// Joins the list with commas: ["a", "b"] builds "a,b," and the trailing comma is cut to
        /// give "a,b". A null or empty list gives an empty string.
        /// </summary>
        private string ConvertStringToCommaDelimited(List<string> input)
        {
            StringBuilder returnVal = new StringBuilder();

            if (input != null && input.Count > 0)
            {
                foreach (string item in input)
                {
                    returnVal.Append(item);
                    returnVal.Append(",");
                }

                //remove final comma
                returnVal.Remove(returnVal.Length - 1, 1);
            }

            return returnVal.ToString();
        }

        #endregion
    }
}
