/*
 * Appends timestamped, pipe-separated lines to a log file and, when recipients are set, also sends
 * each message by email through Email, writing any send failure into the same file. The typed
 * overloads format their values into a log line, and often a shorter email text, and all of them
 * end in Write(string, string). The file is opened and closed inside every call, so no handle is
 * held between writes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace BaseCampCommon
{
    [Serializable()]
    public class LogFile
    {
        public const string LOG_DIRECTORY = "ServiceLogs";

        private TextWriter m_oTW;
        private string m_sPath;

        private List<string> m_oEmailAddresses;
        private Guid m_gBaseCampGUID;

        /* Added for passing in a email queue location */
        private Email.AddEmailMessageToQueue m_oEmailQueue;

        /// <summary>
        /// Uses an empty GUID and no queue, and mail still goes out once EmailAddresses is filled.
        /// </summary>
        public LogFile(string Path)
            : this(Path, Guid.Empty, null)
        { }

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

        public void Write(string Message, string emailMessage)
        {
            // Every error, whether in the file or the mail, is swallowed, so a caller never learns
            // that a log write failed.
            try
            {
                // FileMode.Append creates the file if it is missing, but its folder must already
                // exist.
                m_oTW = new StreamWriter(File.Open(m_sPath, FileMode.Append));
                m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|" + Message);
                // An empty recipient list, which is the starting state, means the message is only
                // logged.
                if (m_oEmailAddresses.Count > 0)
                {
                    Email mail = new Email(m_gBaseCampGUID);
                    // Sending happens while the file is still open, so a failure note lands just
                    // after the line it belongs to.
                    if (!mail.SendMail(new EmailData(m_oEmailAddresses, @"donotreply@mailer.example", @"Basecamp Error Occurred", emailMessage), m_oEmailQueue))
                    {
                        if (mail.Error != null) m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|Email error: " + mail.Error.Message);
                        else m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|Email error: email did not send, check EmailAddressesToSendError for valid email addresses.");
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
            Write(Error.Message, Error.Source, Error.StackTrace);
        }

        public void Write(string Message, string Source, string StackTrace)
        {
            // For Message X, Source Y and StackTrace Z, the log gets X|Y|Z, while the email gets
            // only X and a Source: Y line, without the trace.
            Write(Message + @"|" + Source + @"|" + StackTrace, Message + "\nSource: " + Source);
        }

        public void Write(AutoloaderExitCodes Type, ClientConfig Rec)
        {
            // For an exit code with value 3, the log line starts with 3|, and the email names the
            // code followed by (3).
            Write(((int)Type) + @"|" + Rec.Location + @"|" + Rec.UserName, @"Autoloader Exit Code: " + Type.ToString() + @" (" + ((int)Type) + @")");
        }

        public void Write(SyncAllInternalUsersExitCodes Type, ClientConfig Rec)
        {
            // Each comma in the enum's text becomes a newline and an indent, so a value made of
            // several names lists one name per line in the email.
            Write(Type.ToString() + @"|" + Rec.Location + @"|" + Rec.UserName, "SyncAllInternalUsers Exit Code(s): \n   " + Type.ToString().Replace(@",", "\n   "));
        }

        public void Write(string ClientName, string UserName, BaseCampIntegrationFramework.Results Result, int Quantity)
        {
            // These use the one-argument Write, so the email body is the same text as the log
            // line.
            Write(ClientName + @"|" + UserName + @"|" + ((int)Result) + @"|" + Quantity);
        }
        public void Write(string ClientName, string UserName, BaseCampIntegrationFramework.Results Result, int Quantity, string Message)
        {
            Write(ClientName + @"|" + UserName + @"|" + ((int)Result) + @"|" + Quantity + @"|" + Message);
        }
    }
}
