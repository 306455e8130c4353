/*
 * Keeps outgoing email as one XML file per message in a queue folder under the application path,
 * with each file named by the message ID, and sends the messages in passes. AddMessageToQueue
 * writes or replaces a message's file. ProcessQueue walks the messages yielded by
 * GetNextMessageFromQueue, sends each one through Email, deletes the ones that were sent, and
 * re-queues or drops failed ones by their attempt count. Every file read, write and delete takes
 * the static m_oLocker, so queuing from other threads does not collide with a pass.
 */
namespace BaseCampCommon
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	
	public class EmailQueue
	{
        /// <summary>
        /// Static so that one lock covers every instance and the static AddMessageToQueue alike.
        /// </summary>
        public static readonly object m_oLocker = "locker";
        private const string m_cEmailQueueDirectory = "EmailQueue";
        private LogFile m_oEmailErrorLog;
        private string m_sAppPath;
        /// <summary>
        /// Zero means no limit on send attempts.
        /// </summary>
        private int m_iMaxSendAttempts;
        private Guid m_gBaseCampGuid;

        public EmailQueue(string appPath, int maxSendAttempts, Guid baseCampGuid)
		{
            m_sAppPath = appPath;
            m_gBaseCampGuid = baseCampGuid;
            m_oEmailErrorLog = new LogFile(Path.Combine(appPath, LogFile.LOG_DIRECTORY) + @"\emailqueue.log");
            m_iMaxSendAttempts = maxSendAttempts;
        }

        public void ProcessQueue()
        {
            try
            {
                m_oEmailErrorLog.Write("Start - ProcessQueue");
                // One Email object built from the BaseCamp GUID is reused for every message in the
                // pass.
                Email oEmail = new Email(m_gBaseCampGuid);
                foreach (EmailData oData in GetNextMessageFromQueue())
                {
                    // With a limit of 3, a message loaded with 0, 1 or 2 attempts is tried. A
                    // count already at 3 or more goes to the else branch and is deleted unsent.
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
                            // The count is raised only on failure. With a limit of 3, a failure at
                            // 2 attempts makes the count 3, which is not below 3, so the message
                            // is deleted instead of re-queued.
                            oData.NumberOfSendAttempts++;
                            if (m_iMaxSendAttempts == 0 || oData.NumberOfSendAttempts < m_iMaxSendAttempts)
                            {
                                // The message keeps its ID, so this overwrites the same file with
                                // the raised count.
                                EmailQueue.AddMessageToQueue(m_sAppPath, oData);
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
                        // Covers a file whose saved count is already at or over the limit, for
                        // example one saved under a higher limit.
                        m_oEmailErrorLog.Write("Message " + oData.ID.ToString() + " send attempts are " + oData.NumberOfSendAttempts.ToString() + ". This is over the limit, the message will be deleted");
                        DeleteMessageFromQueue(oData.ID);
                    }
                }
            }
            catch (Exception e)
            {
                // Any other failure ends this pass; the remaining messages wait for the next call.
                m_oEmailErrorLog.Write(e);
            }
            finally
            {
                if (m_oEmailErrorLog != null)
                {
                    m_oEmailErrorLog.Write("End - ProcessQueue");
                }
            }
        }

        /// <summary>
        /// Static so that callers can queue a message with only the application path and no
        /// EmailQueue instance.
        /// </summary>
        public static void AddMessageToQueue(string appPath, EmailData data)
        {
            lock (m_oLocker)
            {
                try
                {
                    string sQueueDir = Path.Combine(appPath, m_cEmailQueueDirectory);
                    string sFile = Path.Combine(sQueueDir, data.ID.ToString() + ".xml");

                    if (!Directory.Exists(sQueueDir))
                    {
                        // The folder keeps the install folder's permissions: Users get no rights
                        // to change the messages that the service sends.
                        Directory.CreateDirectory(sQueueDir);
                    }

                    // An existing file for the same ID is removed first, so a re-queue replaces
                    // the message rather than adding a second copy.
                    if (File.Exists(sFile))
                    {
                        File.Delete(sFile);
                    }
                    File.WriteAllText(sFile, data.GetSerialization());
                }
                catch (Exception e)
                {
                    // This is a static method with no instance log, so a LogFile is opened on the
                    // same emailqueue.log path.
                    LogFile oLog = new LogFile(Path.Combine(appPath, LogFile.LOG_DIRECTORY) + @"\emailqueue.log");
                    oLog.Write(e);
                }
            }
        }

        private void DeleteMessageFromQueue(Guid messageID)
        {
            lock (m_oLocker)
            {
                // Builds the same path AddMessageToQueue uses, from the application path, the
                // queue folder and the ID.
                string sFile = Path.Combine(Path.Combine(m_sAppPath, EmailQueue.m_cEmailQueueDirectory), messageID.ToString() + ".xml");
                // Deleting a message whose file is already gone does nothing and writes nothing to
                // the log.
                if (File.Exists(sFile))
                {
                    File.Delete(sFile);
                    m_oEmailErrorLog.Write("Deleted message with ID " + messageID.ToString() + " from queue");
                }
            }
        }

        /// <summary>
        /// The lock is taken for each file read only, not across a yield, so queuing is not held up
        /// while messages are sent. The file list is captured once up front, so messages re-queued
        /// during the loop are not seen again in this pass. A file that can't be read or loaded is
        /// logged and deleted, so it does not stop the messages behind it.
        /// </summary>
        private IEnumerable<EmailData> GetNextMessageFromQueue()
        {
            string sQueueDir = Path.Combine(m_sAppPath, EmailQueue.m_cEmailQueueDirectory);
            if (Directory.Exists(sQueueDir))
            {
                string[] oFiles = Directory.GetFiles(sQueueDir, "*.xml");
                foreach (string sFile in oFiles)
                {
                    // A fresh EmailData is made for each file, so fields from one message never
                    // carry over to the next.
                    EmailData oData = new EmailData();
                    lock (m_oLocker)
                    {
                        try
                        {
                            string sContents = File.ReadAllText(sFile);
                            oData.LoadSerialization(sContents);
                        }
                        catch (Exception e)
                        {
                            m_oEmailErrorLog.Write(e);
                            // The continue leaves the lock block, which releases the lock before
                            // the next file is read.
                            File.Delete(sFile);
                            continue;
                        }
                    }
                    yield return oData;
                }
            }
        }

    }

}
