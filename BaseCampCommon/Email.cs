/*
 * Sends one email by posting its fields, along with a fixed pass key, to a web form at a
 * configured URL, and treats a response beginning with "true" as success. The constructor builds a
 * header naming the machine, and the Base Camp guid when one is given, and this header is put
 * before every body sent. When a send fails, SendMail records any exception in Error and gives the
 * EmailData back to the caller's queue through the delegate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace BaseCampCommon
{
    public class Email
    {
        private const string m_sPassKey = "<PASSKEY>";

        /// <summary>
        /// Callback that SendMail invokes with the unsent message so the caller can queue it for
        /// another try.
        /// </summary>
        public delegate void AddEmailMessageToQueue(EmailData data);

        /// <summary>
        /// Built once in the constructor and put before every body SendMail sends.
        /// </summary>
        private string m_sEmailHeader = string.Empty;
        private string m_sURL;

        /// <summary>
        /// Sets up the email sender using the default URL and no Base Camp guid for logging 
        /// purposes
        /// </summary>
        public Email() : this(Guid.Empty)
        { }
        /// <summary>
        /// Sets up the email sender using the default URL
        /// </summary>
        /// <param name="basecampGUID">The unique BaseCamp GUID</param>
        public Email(Guid basecampGUID) : this(basecampGUID, "http://notify.example/SendEmail.aspx")
        { }

        /// <summary>
        /// This sets up the Email to send a post with necessary data to a web form
        /// that sends the email.
        /// </summary>
        /// <param name="basecampGUID">The unique BaseCamp GUID</param>
        /// <param name="URL">URL of the web form that handles form the post</param>
        public  Email(Guid basecampGUID, string URL)
        {
            m_sURL = URL;
            // With Guid.Empty the header is only "Computer Name: X" and a blank line; any other
            // guid adds a "Base Camp Guid:" line before the blank line.
            if (basecampGUID == Guid.Empty)
                m_sEmailHeader = "Computer Name: " + System.Environment.MachineName + "\n\n";
            else
                m_sEmailHeader = "Computer Name: " + System.Environment.MachineName + "\n" +
                    "Base Camp Guid: " + basecampGUID.ToString() + "\n\n";
        }

        /// <summary>
        /// Will be track to see if any errors were encountered during sending of email.
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Sends an email to designated Email web form
        /// </summary>
        /// <param name="emailData">Data to send to the email server</param>
        /// <param name="emailQueueDelegate">Delegate to put email back into the queue in case something went wrong</param>
        /// <returns></returns>
        public bool SendMail(EmailData emailData, AddEmailMessageToQueue emailQueueDelegate)
        {
            bool retVal = false;
            // Cleared at the start of every call, so Error only describes the most recent send.
            Error = null;
            try
            {
                WebPostRequest post = new WebPostRequest(m_sURL);
                //add in the post that needs to go to the server side form
                post.Add("PassKey", m_sPassKey);
                // Each field is HTML-encoded before posting, so characters such as "<" and "&"
                // reach the form as entities.
                post.Add("To", HttpUtility.HtmlEncode(ConvertStringToCommaDelimited(emailData.To)));
                post.Add("From", HttpUtility.HtmlEncode(emailData.From));
                post.Add("Subject", HttpUtility.HtmlEncode(emailData.Subject));
                post.Add("Body", HttpUtility.HtmlEncode(m_sEmailHeader + emailData.Body));

                //send the data
                string response = post.GetResponse();
                // Only a response beginning with "true", in any letter case, counts as sent; any
                // other response leaves retVal false without setting Error.
                if (response.StartsWith("true", StringComparison.InvariantCultureIgnoreCase))
                    retVal = true;
            }
            catch (Exception ex)
            {
                // A failure while building or posting the request is recorded rather than thrown,
                // and the send is then handled like any other failure.
                Error = ex;
            }

            //failed email, so make sure to return to the queue
            if (!retVal && emailQueueDelegate != null)
                emailQueueDelegate(emailData);

            return retVal;
        }
        /// <summary>
        /// Helper function to convert a string list to a comma delimited string
        /// </summary>
        /// <param name="input">List object</param>
        /// <returns></returns>
        private string ConvertStringToCommaDelimited(List<string> input)
        {
            StringBuilder sb = new StringBuilder();
            // A null or empty list gives an empty string. For ["a@x", "b@y"] the loop builds
            // "a@x,b@y,", and the trailing comma is then removed to give "a@x,b@y".
            if (input != null && input.Count > 0)
            {
                foreach (string data in input)
                {
                    sb.Append(data);
                    sb.Append(",");
                }
                //remove the last ","
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }
    }
}
