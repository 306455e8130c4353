/*
 * Appends timestamped lines to a text file. When recipient addresses are set, it also mails a
 * notice for each entry through the Email class and the queue delegate passed in. Every Write
 * overload funnels into Write(string, string), which takes one text for the file and another for
 * the mail. The file is opened in append mode on each call and closed before the call returns, so
 * no handle is held between entries.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace BaseCampCommon
{
    [Serializable]
    public class LogFile
    {
        public const string LOG_DIRECTORY = "ServiceLogs";

        private TextWriter m_oTW;
        private string m_sPath;
        private List<string> m_oEmailAddresses;
        private Guid m_gBaseCampGUID;
        private Email.AddEmailMessageToQueue m_oEmailQueue;
        
        public LogFile(string Path)
            : this(Path, Guid.Empty, null)
        { }

        /// <summary>
        /// The one-argument constructor passes Guid.Empty and no queue. The address list starts
        /// empty, so until EmailAddresses is filled, entries go to the file only.
        /// </summary>
        public LogFile(string Path, Guid basecampGUID, Email.AddEmailMessageToQueue emailQueue)
        {
            m_sPath = Path;
            m_gBaseCampGUID = basecampGUID;
            m_oEmailAddresses = new List<string>();
            m_oEmailQueue = emailQueue;
        }

        public string Path
        {
            get
            {
                return m_sPath;
            }
        }

        public List<string> EmailAddresses
        {
            get
            {
                return m_oEmailAddresses;
            }
            set
            {
                m_oEmailAddresses = value;
            }
        }

        public void Write(string Message)
        {
            Write(Message, Message);
        }

        /// <summary>
        /// Each line is an invariant-culture timestamp, a bar, then the message. Any exception,
        /// from opening the file through sending mail, is swallowed, so a logging call never throws
        /// to its caller. If the file cannot be opened, neither the line nor the mail is produced.
        /// A failed send adds a second line to the same file, carrying the error text when Email
        /// reports one.
        /// </summary>
        public void Write(string Message, string emailMessage)
        {
            try
            {
                m_oTW = new StreamWriter(File.Open(m_sPath, FileMode.Append));
                m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|" + Message);
                if (m_oEmailAddresses.Count > 0)
                {
                    Email email = new Email(m_gBaseCampGUID);
                    if (!email.SendMail(new EmailData(m_oEmailAddresses, "donotreply@velmelia.com", "Basecamp Error Occurred", emailMessage)
                            , m_oEmailQueue))
                    {
                        if (email.Error != null)
                        {
                            m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|Email error: " + email.Error.Message);
                        }
                        else
                        {
                            m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|Email error: email did not send, check EmailAddressesToSendError for valid email addresses.");
                        }
                    }
                }
                m_oTW.Close();
                m_oTW.Dispose();
            }
            catch { }
            finally
            {
                // Released even when the mail or a write throws, so later writes can open the file.
                if (m_oTW != null) m_oTW.Dispose();
            }
        }

        public void Write(Exception Error)
        {
            // Error must not be null, because its properties are read before the guarded Write is
            // reached.
            Write(Error.Message, Error.Source, Error.StackTrace);
        }

        public void Write(string Message, string Source, string StackTrace)
        {
            // The file gets the message, source and stack trace joined by bars; the mail gets only
            // the message, with the source on a second line.
            Write(Message + "|" + Source + "|" + StackTrace, Message + "\nSource: " + Source); 
        }

        public void Write(AutoloaderExitCodes Type, ClientConfig Rec)
        {
            // The file records the exit code as its number, followed by the record's location and
            // user name. The mail names the code and repeats its number in parentheses.
            Write(((int)Type).ToString() + "|" + Rec.Location + "|" + Rec.UserName, "Autoloader Exit Code: " + Type.ToString() + " (" + ((int)Type).ToString() + ")");
        }

        public void Write(SyncAllInternalUsersExitCodes Type, ClientConfig Rec)
        {
            // Unlike the overload above, the file records the code's name rather than its number.
            // When the enum text lists several names separated by commas, Replace puts each one on
            // its own indented line in the mail.
            Write(Type.ToString() + "|" + Rec.Location + "|" + Rec.UserName, "SyncAllInternalUsers Exit Code(s): \n   " + Type.ToString().Replace(",", "\n   ")); 
        }

        public void Write(string ClientName, string UserName, BaseCampIntegrationFramework.Results Result, int Quantity)
        {
            // Through the single-text Write, the mail body is the same bar-separated line that
            // goes to the file, with the result written as its number.
            Write(ClientName + "|" + UserName + "|" + ((int)Result).ToString() + "|" + Quantity.ToString()); 
        }

        public void Write(string ClientName, string UserName, BaseCampIntegrationFramework.Results Result, int Quantity, string Message)
        {
            Write(ClientName + "|" + UserName + "|" + ((int)Result).ToString() + "|" + Quantity.ToString() + "|" + Message); 
        }
    }
}
