/*
 * Frames one string at a time on a shared stream as a two-byte big-endian length followed by that
 * many UTF-8 bytes. Each side wraps its end of the stream in this class, calls WriteString to send
 * and ReadString to receive, and both must keep to the same framing.
 */
using System;
using System.IO;
using System.Text;

namespace BaseCampCommon
{
    /// <summary>
    /// Writes and reads one string on a pipe stream: a two-byte length, then the UTF-8 bytes.
    /// </summary>
    public class StreamString
    {
        /// <summary>
        /// The stream this object reads from and writes to; all reads and writes go through it.
        /// </summary>
        private Stream m_oStream;

        public StreamString(Stream ioStream)
        {
            m_oStream = ioStream;
        }

        public string ReadString()
        {
            // The high byte comes first, so bytes 1 and 44 give 1 * 256 + 44 = 300.
            int iLength = m_oStream.ReadByte() * 256;
            iLength += m_oStream.ReadByte();

            byte[] a_oBuffer = new byte[iLength];
            int iRead = 0;
            // A single Read may return fewer bytes than asked, so this loop keeps reading until
            // the full length is in or the stream returns nothing.
            while (iRead < iLength)
            {
                int iCount = m_oStream.Read(a_oBuffer, iRead, iLength - iRead);
                if (iCount <= 0)
                    break;
                iRead += iCount;
            }

            // Only the bytes actually read are decoded, so a stream that ends early yields a
            // shorter string rather than trailing zero bytes.
            return Encoding.UTF8.GetString(a_oBuffer, 0, iRead);
        }

        public int WriteString(string outString)
        {
            byte[] a_oBuffer = Encoding.UTF8.GetBytes(outString);
            // The length must fit in the two prefix bytes, so at most 65535 bytes of the encoded
            // text are sent.
            int iLength = Math.Min(a_oBuffer.Length, UInt16.MaxValue);

            m_oStream.WriteByte((byte)(iLength / 256));
            m_oStream.WriteByte((byte)(iLength & 255));
            m_oStream.Write(a_oBuffer, 0, iLength);
            // Flushing makes the whole frame reach the reader now rather than sit in a buffer.
            m_oStream.Flush();

            // Returns the total bytes written, counting the two length bytes.
            return iLength + 2;
        }
    }
}
