/*
 * Keeps outgoing email as one XML file per message in an EmailQueue folder under the application
 * path, and sends them in batches. The static AddMessageToQueue writes a message's serialization
 * to a file named by its ID. ProcessQueue reads the files through the lazy GetNextMessageFromQueue
 * and sends each with Email.SendMail. It deletes a file on success or once the attempt limit is
 * reached, and otherwise rewrites it with a higher attempt count. Every read, write and delete of
 * a queue file takes the shared static m_oLocker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace BaseCampCommon
{
    public class EmailQueue
    {
        #region Constants

        private const string m_cEmailQueueDirectory = "EmailQueue";
        #endregion

        #region Private Members

        /// <summary>
        /// Static, so every instance and the static AddMessageToQueue lock on the same object.
        /// </summary>
        public static readonly object m_oLocker = "locker";
        private LogFile m_oEmailErrorLog;
        private string m_sAppPath;
        /// <summary>
        /// Zero means no limit, so a failed message is kept and retried on every pass.
        /// </summary>
        private int m_iMaxSendAttempts;
        private Guid m_gBaseCampGuid;

        #endregion

        #region Constructors

        public EmailQueue(string appPath, int maxSendAttempts, Guid baseCampGuid)
        {
            m_sAppPath = appPath;
            m_gBaseCampGuid = baseCampGuid;

            // The static AddMessageToQueue builds the same path, so both write to one log file.
            m_oEmailErrorLog = new LogFile(Path.Combine(appPath, LogFile.LOG_DIRECTORY) + "\\emailqueue.log");

            m_iMaxSendAttempts = maxSendAttempts;      
        }
        #endregion

        #region Public Methods
        public void ProcessQueue()
        {
            try
            {
                m_oEmailErrorLog.Write("Start - ProcessQueue");
                
                Email email = new Email(m_gBaseCampGuid);
                // The enumeration is lazy, so each file is read only when the loop reaches it, and
                // a send in progress does not hold the lock.
                foreach (EmailData data in GetNextMessageFromQueue())
                {
                    // With a limit of 3, a message loaded with 3 attempts is deleted below without
                    // a send, while one loaded with 2 is sent.
                    if (m_iMaxSendAttempts == 0 || data.NumberOfSendAttempts  < m_iMaxSendAttempts)
                    {                        
                        //Attempting to send the message
                        if (email.SendMail(data, null))
                        {
                            m_oEmailErrorLog.Write("Sent message with ID : " + data.ID.ToString());
                            DeleteMessageFromQueue(data.ID);                           
                        }
                        else
                        {
                            //Send appears to have failed, so we must re-enqueue the message
                            m_oEmailErrorLog.Write("Failed to send message with ID : " + data.ID.ToString());
                            // The counter is raised before the check, so with a limit of 3 a
                            // message loaded with 2 attempts that fails now reaches 3 and is
                            // deleted rather than kept.
                            data.NumberOfSendAttempts++;
                                                        
                            if (m_iMaxSendAttempts == 0  || data.NumberOfSendAttempts < m_iMaxSendAttempts)
                            {
                                // Rewrites the same ID-named file with the new count. The
                                // directory listing was taken before the loop, so the message
                                // waits for the next ProcessQueue call.
                                AddMessageToQueue(m_sAppPath, data);
                            }
                            else if (m_iMaxSendAttempts > 0 && !(data.NumberOfSendAttempts < m_iMaxSendAttempts))
                            {
                                m_oEmailErrorLog.Write("Message " + data.ID.ToString() + " send attempts are " +
                                    data.NumberOfSendAttempts.ToString() + ". This is over the limit, the message will be deleted");

                                DeleteMessageFromQueue(data.ID);                                
                            }
                        }
                    }
                    else
                    {
                        m_oEmailErrorLog.Write("Message " + data.ID.ToString() + " send attempts are " +
                            data.NumberOfSendAttempts.ToString() + ". This is over the limit, the message will be deleted");

                        DeleteMessageFromQueue(data.ID);                        
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from a send or a delete ends the pass here, and messages not yet
                // reached stay queued for the next call.
                m_oEmailErrorLog.Write(ex);
            }
            finally
            {
                if (m_oEmailErrorLog != null)
                    m_oEmailErrorLog.Write("End - ProcessQueue");
            }
        }

        /// <summary>
        /// Errors are logged, not thrown, so the caller is not told when a message failed to queue.
        /// </summary>
        public static void AddMessageToQueue(string appPath, EmailData data)
        {
            lock (m_oLocker)
            {
                try
                {
                    string directoryPath = Path.Combine(appPath, m_cEmailQueueDirectory);
                    // The file name is the message ID, so adding a message that is already queued
                    // replaces its file.
                    string filePath = Path.Combine(directoryPath, data.ID.ToString() + ".xml");

                    if (!Directory.Exists(directoryPath))
                    {
                        //keeps the install folder's permissions, so Users can't change queued messages
                        Directory.CreateDirectory(directoryPath);
                    }

                    if (File.Exists(filePath))
                        File.Delete(filePath);

                    File.WriteAllText(filePath, data.GetSerialization());
                }
                catch (Exception ex)
                {
                    LogFile errorLog = new LogFile(Path.Combine(appPath, LogFile.LOG_DIRECTORY) + "\\emailqueue.log");
                    errorLog.Write(ex);
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A missing file is skipped without logging. An exception from File.Delete is not caught
        /// here and reaches ProcessQueue.
        /// </summary>
        private void DeleteMessageFromQueue(Guid messageID)
        {
            lock (m_oLocker)
            {
                string directoryPath = Path.Combine(m_sAppPath, m_cEmailQueueDirectory);
                string filePath = Path.Combine(directoryPath, messageID.ToString() + ".xml");
                if(File.Exists(filePath))
                {
                    File.Delete(filePath);
                    m_oEmailErrorLog.Write("Deleted message with ID " + messageID.ToString() + " from queue");
                }
            }
        }

        private IEnumerable<EmailData> GetNextMessageFromQueue()
        {
            string directoryPath = Path.Combine(m_sAppPath, m_cEmailQueueDirectory);
            if (Directory.Exists(directoryPath))
            {
                // Taken once when enumeration starts, so files added during the pass are not seen
                // until the next call.
                string[] files = Directory.GetFiles(directoryPath, "*.xml");
                foreach (string file in files)
                {
                    EmailData message = new EmailData();

                    //lock each read only, and drop a file that can't be read so the rest are sent
                    lock (m_oLocker)
                    {
                        try
                        {
                            string data = File.ReadAllText(file);
                            message.LoadSerialization(data);
                        }
                        catch (Exception ex)
                        {
                            m_oEmailErrorLog.Write(ex);
                            // Removing the file means it is not read again on later passes.
                            File.Delete(file);
                            continue;
                        }
                    }

                    yield return message;
                }
            }
        } 
        #endregion
    }
}
