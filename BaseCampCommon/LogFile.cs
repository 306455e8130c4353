using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;


namespace BaseCampCommon
{
    /// <summary>
    /// Log file object.
    /// </summary>
    [Serializable]
    public class LogFile
    {
        /// <summary>
        /// Name of the directory that holds the service logs.
        /// </summary>
        public const string LOG_DIRECTORY = "ServiceLogs";

        /// <summary>
        /// History of the autoloader runs, in LOG_DIRECTORY: the service writes it, the tray's
        /// History menu shows it.
        /// </summary>
        public const string AUTOLOADER_HISTORY_FILE = "AutoloaderHistory.log";

        /// <summary>
        /// History of the integration framework runs, in LOG_DIRECTORY.
        /// </summary>
        public const string INTEGRATION_HISTORY_FILE = "IntegrationHistory.log";

        // Variables
        private System.IO.TextWriter m_oTW;

        private string m_sPath;
       
        private List<string> m_oEmailAddresses;
        private Guid m_gBaseCampGUID;
        private Email.AddEmailMessageToQueue m_oEmailQueue;

        /// <summary>
        /// No email queue and an empty GUID; emails are still attempted if addresses are added
        /// later.
        /// </summary>
        public LogFile(string Path) : this(Path,Guid.Empty,null)
        {
        }

        public LogFile(string Path, Guid basecampGUID,Email.AddEmailMessageToQueue emailQueue)
        {
            m_sPath = Path;
            m_gBaseCampGUID = basecampGUID;
            m_oEmailAddresses = new List<string>();
            m_oEmailQueue = emailQueue;
        }

        /// <summary>
        /// Path.
        /// </summary>
        /// <remarks>Read only.</remarks>
        public string Path
        {
            get
            {
                return this.m_sPath;
            }
        }

        /// <summary>
        /// Email Addresses to Send Errors To.
        /// </summary>
        public List<string> EmailAddresses
        {
            get
            {
                return this.m_oEmailAddresses;
            }

            set
            {
                this.m_oEmailAddresses = value;
            }
        }

        /// <summary>
        /// Writes a message to the log.
        /// </summary>
        /// <param name="Message">Message system wants to write.</param>
        public void Write(string Message)
        {
            this.Write(Message, Message);
        }

        /// <summary>
        /// Writes a message to the log.
        /// </summary>
        /// <param name="Message">Message system wants to write.</param>
        public void Write(string Message,string emailMessage)
        {
            try
            {
                // The file is opened in append mode on every write and closed again, so no handle
                // stays open between calls.
                this.m_oTW = new System.IO.StreamWriter(System.IO.File.Open(this.m_sPath, FileMode.Append));
                // Each line starts with the local time in invariant format and a | separator.
                this.m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|" + Message);

                // An email is sent only when at least one address is set; failures to send are
                // logged on the same file.
                if (this.m_oEmailAddresses.Count > 0)
                {
                    // send out email notification.
                    Email oEmail = new Email(this.m_gBaseCampGUID);
                    if (!oEmail.SendMail(new EmailData(this.m_oEmailAddresses, "donotreply@vendor.example", "Basecamp Error Occurred", emailMessage),m_oEmailQueue))
                    {
                        if (oEmail.Error != null)
                        {
                            this.m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|Email error: " + oEmail.Error.Message);
                        }
                        else
                        {
                            this.m_oTW.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture) + "|Email error: email did not send, check EmailAddressesToSendError for valid email addresses.");
                        }
                    }
                }

                this.m_oTW.Close();
                this.m_oTW.Dispose();
            }
            catch
            {
            }
            finally
            {
                // Released even when the mail or a write throws, so later writes can open the file.
                if (this.m_oTW != null)
                {
                    this.m_oTW.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes an error message to the log.
        /// </summary>
        /// <param name="Error">Error as a system wants to write.</param>
        /// <remarks>This write only writes the Message, Source and StackTrace properties of the Exception class.</remarks>
        public void Write(Exception Error)
        {
            // Only Message, Source and StackTrace are kept; inner exceptions are not written.
            this.Write(Error.Message, Error.Source, Error.StackTrace);
        }

        /// <summary>
        /// Writes an error message to the log.
        /// </summary>
        /// <param name="Message">Error message.</param>
        /// <param name="Source">Error source.</param>
        /// <param name="StackTrace">Error stack trace.</param>
        public void Write(string Message, string Source, string StackTrace)
        {
            // The log gets all three parts joined by |, while the email gets only the message and
            // source.
            this.Write(Message + "|" + Source + "|" + StackTrace, Message + "\nSource: " + Source);
        }

        /// <summary>
        /// Writes an Autoloader execution log entry.
        /// </summary>
        /// <param name="Type">Exit code.</param>
        /// <param name="Rec">Client Record.</param>
        public void Write(AutoloaderExitCodes Type, ClientConfig Rec)
        {
            // The log line starts with the exit code number; the email shows both the name and the
            // number.
            this.Write(((int)Type).ToString() + "|" + Rec.Location + "|" + Rec.UserName, "Autoloader Exit Code: " + Type.ToString() + " (" + ((int)Type).ToString() +")");
        }

        /// <summary>
        /// Writes the AutoUserSync execution log entry.
        /// </summary>
        /// <param name="Type">Enum data of error codes.</param>
        /// <param name="Rec">Client Rec</param>
        public void Write(SyncAllInternalUsersExitCodes Type, ClientConfig Rec)
        {
            // The exit codes are written as a comma list by name; in the email each one goes on
            // its own indented line.
            this.Write(Type.ToString() + "|" + Rec.Location + "|" + Rec.UserName, "SyncAllInternalUsers Exit Code(s): \n   " + Type.ToString().Replace(",", "\n   "));
        }

        /// <summary>
        /// Writes an Integration framework execution log entry.
        /// </summary>
        /// <param name="ClientName">Client name</param>
        /// <param name="UserName">Username</param>
        /// <param name="Result">Result type</param>
        /// <param name="Quantity">Count of the results.</param>
        public void Write(string ClientName, string UserName, BaseCampIntegrationFramework.Results Result, int Quantity)
        {
            // With one argument, the log line and the email body are the same text.
            this.Write(ClientName + "|" + UserName + "|" + ((int)Result).ToString() + "|" + Quantity.ToString());
        }

        /// <summary>
        /// Writes an Integration framework execution log entry.
        /// </summary>
        /// <param name="ClientName">Client name</param>
        /// <param name="UserName">Username</param>
        /// <param name="Result">Result type</param>
        /// <param name="Quantity">Count of the results.</param>
        /// <param name="Message">Message, like error message.</param>
        public void Write(string ClientName, string UserName, BaseCampIntegrationFramework.Results Result, int Quantity, string Message)
        {
            this.Write(ClientName + "|" + UserName + "|" + ((int)Result).ToString() + "|" + Quantity.ToString() + "|" + Message);
        }
    }
}
