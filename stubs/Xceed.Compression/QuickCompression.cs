// Stand-in for the commercial Xceed.Compression library, which no package registry serves: the members
// the service calls, compressing for real with System.IO.Compression's deflate.
using System;
using System.IO;
using System.IO.Compression;

namespace Xceed.Compression
{
    public enum CompressionMethod
    {
        Deflated
    }

    public enum CompressionLevel
    {
        Highest
    }

    /// <summary>
    /// Holds the licence key the caller sets before compressing.
    /// </summary>
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    public static class QuickCompression
    {
        public static byte[] Compress(byte[] buffer, CompressionMethod method, CompressionLevel level)
        {
            using (MemoryStream oOutput = new MemoryStream())
            {
                using (DeflateStream oDeflate = new DeflateStream(oOutput, System.IO.Compression.CompressionLevel.Optimal))
                {
                    oDeflate.Write(buffer, 0, buffer.Length);
                }
                return oOutput.ToArray();
            }
        }

        public static byte[] Decompress(byte[] buffer)
        {
            using (DeflateStream oDeflate = new DeflateStream(new MemoryStream(buffer), CompressionMode.Decompress))
            using (MemoryStream oOutput = new MemoryStream())
            {
                oDeflate.CopyTo(oOutput);
                return oOutput.ToArray();
            }
        }
    }
}
