/*
 * Stores outgoing email as one XML file per message in an EmailQueue folder under the application
 * path, and sends the queued files in batches. The static AddMessageToQueue saves a message under
 * its ID. ProcessQueue walks the files through the lazy GetNextMessageFromQueue and sends each
 * with Email.SendMail. A sent message, or one at the attempt limit, is deleted, and a failed one
 * is saved again with its attempt count raised. All queue file access goes through the static
 * m_oLocker.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace BaseCampCommon
{
    public class EmailQueue
    {
        private const string m_cEmailQueueDirectory = "EmailQueue";
        /// <summary>
        /// Static, so all instances and the static AddMessageToQueue share this one lock.
        /// </summary>
        public static readonly object m_oLocker = "locker";
        private LogFile m_oEmailErrorLog;
        private string m_sAppPath;
        /// <summary>
        /// A value of 0 turns the limit off, and failed messages are then retried on every pass.
        /// </summary>
        private int m_iMaxSendAttempts;
        private Guid m_gBaseCampGuid;

        public EmailQueue(string appPath, int maxSendAttempts, Guid baseCampGuid)
        {
            m_sAppPath = appPath;
            m_gBaseCampGuid = baseCampGuid;
            // AddMessageToQueue opens a log at this same path, so queue errors from both end up in
            // one file.
            m_oEmailErrorLog = new LogFile(Path.Combine(appPath, LogFile.LOG_DIRECTORY) + @"\emailqueue.log");
            m_iMaxSendAttempts = maxSendAttempts;
        }

        public void ProcessQueue()
        {
            try
            {
                m_oEmailErrorLog.Write("Start - ProcessQueue");
                Email oEmail = new Email(m_gBaseCampGuid);
                // Files are read one at a time as the loop asks for them. The lock is released
                // before each yield, so sending happens outside it.
                foreach (EmailData oData in GetNextMessageFromQueue())
                {
                    // With a limit of 5, a message loaded with 5 attempts skips sending and is
                    // deleted, while one loaded with 4 gets one more try.
                    if (m_iMaxSendAttempts == 0 || oData.NumberOfSendAttempts < m_iMaxSendAttempts)
                    {
                        if (oEmail.SendMail(oData, null))
                        {
                            m_oEmailErrorLog.Write("Sent message with ID : " + oData.ID.ToString());
                            DeleteMessageFromQueue(oData.ID);
                        }
                        else
                        {
                            m_oEmailErrorLog.Write("Failed to send message with ID : " + oData.ID.ToString());
                            // Incremented before the limit test, so with a limit of 5 a message at
                            // 4 attempts that fails again reaches 5 and is deleted.
                            oData.NumberOfSendAttempts++;
                            if (m_iMaxSendAttempts == 0 || oData.NumberOfSendAttempts < m_iMaxSendAttempts)
                            {
                                // Overwrites the file of the same ID with the raised count. It is
                                // not picked up again in this pass, because the file list was read
                                // before the loop began.
                                AddMessageToQueue(m_sAppPath, oData);
                            }
                            else if (m_iMaxSendAttempts > 0 && oData.NumberOfSendAttempts >= m_iMaxSendAttempts)
                            {
                                m_oEmailErrorLog.Write("Message " + oData.ID.ToString() + " send attempts are " + oData.NumberOfSendAttempts.ToString() + ". This is over the limit, the message will be deleted");
                                DeleteMessageFromQueue(oData.ID);
                            }
                        }
                    }
                    else
                    {
                        m_oEmailErrorLog.Write("Message " + oData.ID.ToString() + " send attempts are " + oData.NumberOfSendAttempts.ToString() + ". This is over the limit, the message will be deleted");
                        DeleteMessageFromQueue(oData.ID);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception from sending or deleting stops the loop here, and the remaining
                // files wait for the next call.
                m_oEmailErrorLog.Write(exc);
            }
            finally
            {
                if (m_oEmailErrorLog != null)
                    m_oEmailErrorLog.Write("End - ProcessQueue");
            }
        }
        
        /// <summary>
        /// Failures are written to the log instead of thrown, so callers cannot tell whether the
        /// message was queued.
        /// </summary>
        public static void AddMessageToQueue(string appPath, EmailData data)
        {
            lock (m_oLocker)
            {
                try
                {
                    string sQueuePath = Path.Combine(appPath, m_cEmailQueueDirectory);
                    // Naming the file by message ID means queuing the same message twice keeps
                    // only the latest copy.
                    string sMessageFilePath = Path.Combine(sQueuePath, data.ID + ".xml");
                    if (!Directory.Exists(sQueuePath))
                    {
                        // Keeps the install folder's permissions, so Users can't change queued messages.
                        Directory.CreateDirectory(sQueuePath);
                    }
                    if(File.Exists(sMessageFilePath))
                        File.Delete(sMessageFilePath);

                    File.WriteAllText(sMessageFilePath, data.GetSerialization());
                }
                catch (Exception exc)
                {
                    LogFile oErrorLog = new LogFile(Path.Combine(appPath, LogFile.LOG_DIRECTORY) + @"\emailqueue.log");
                    oErrorLog.Write(exc);
                }
            }
        }

        /// <summary>
        /// Does nothing when the file is gone. A failing File.Delete is not caught here, so it ends
        /// the ProcessQueue pass.
        /// </summary>
        private void DeleteMessageFromQueue(Guid messageID)
        {
            lock (m_oLocker)
            {
                string sQueuePath = Path.Combine(m_sAppPath, m_cEmailQueueDirectory);
                string sMessageFilePath = Path.Combine(sQueuePath, messageID + ".xml");
                if (File.Exists(sMessageFilePath))
                {
                    File.Delete(sMessageFilePath);
                    m_oEmailErrorLog.Write("Deleted message with ID " + messageID.ToString() + " from queue");
                }
            }
        }

        private IEnumerable<EmailData> GetNextMessageFromQueue()
        {
            string sQueuePath = Path.Combine(m_sAppPath, m_cEmailQueueDirectory);
            if (Directory.Exists(sQueuePath))
            {
                // Listed once at the start of enumeration, so messages queued during the pass wait
                // for the next call.
                string[] arrMessages = Directory.GetFiles(sQueuePath, "*.xml");
                foreach (string sMessageFilePath in arrMessages)
                {
                    EmailData oData = new EmailData();
                    // Locked for each read only; a file that can't be read is dropped so the rest are sent.
                    lock (m_oLocker)
                    {
                        try
                        {
                            string sSerializedMessage = File.ReadAllText(sMessageFilePath);
                            oData.LoadSerialization(sSerializedMessage);
                        }
                        catch (Exception exc)
                        {
                            m_oEmailErrorLog.Write(exc);
                            // The unreadable file is removed so it is not read again on later
                            // passes.
                            File.Delete(sMessageFilePath);
                            continue;
                        }
                    }
                    yield return oData;
                }
            }
        }
    }
}
