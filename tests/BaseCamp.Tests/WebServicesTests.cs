/*
 * Exercises the web-service proxies, the payload compression and the mail sender against a local
 * web server whose port and data folder come from environment variables. Payloads go through
 * Encode in the client's order, and requests are routed through ProxyUrl. Results are checked
 * through the service's replies or through files the server writes under DataFolder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using BaseCampCommon;
using Xceed.Compression;
using Xunit;

namespace BaseCamp.Tests
{
    /// <summary>
    /// The proxies, the compression and the mail sender against the stand-in web server that tests/run starts.
    /// </summary>
    public class WebServicesTests
    {
        /// <summary>
        /// If BASECAMP_WEB_PORT is unset, the URL ends in a bare colon, and DataFolder is null
        /// without BASECAMP_WEB_DATA.
        /// </summary>
        internal static readonly string ProxyUrl = "http://127.0.0.1:" + Environment.GetEnvironmentVariable("BASECAMP_WEB_PORT");
        internal static readonly string DataFolder = Environment.GetEnvironmentVariable("BASECAMP_WEB_DATA");

        /// <summary>
        /// Encrypted, compressed and base64-encoded as DataAccess sends it.
        /// </summary>
        private static string Encode(string sXML)
        {
            // The text is encrypted first, then deflated, then base64-encoded so it can travel as
            // a string parameter.
            return Convert.ToBase64String(QuickCompression.Compress(new Encryption().UnicodeEncrypt(sXML),
                CompressionMethod.Deflated, CompressionLevel.Highest));
        }

        [Fact]
        public void CompressedBase64TextDecompressesAsDataAccessReadsIt()
        {
            // The non-ASCII name checks that using Encoding.Default on both sides carries such
            // characters through compression and back.
            string sXML = "<BaseCampFileList><BaseCampFile><FileName>\\Größe.dll</FileName></BaseCampFile></BaseCampFileList>";
            string sSent = Convert.ToBase64String(QuickCompression.Compress(Encoding.Default.GetBytes(sXML),
                CompressionMethod.Deflated, CompressionLevel.Highest));

            Assert.Equal(sXML, Encoding.Default.GetString(QuickCompression.Decompress(Convert.FromBase64String(sSent))));
        }

        [Fact]
        public void ServiceProxySendsPerformanceDataThatTheServerThenReportsAsExisting()
        {
            BaseCampService.WebServices.Service1 oService = new BaseCampService.WebServices.Service1();
            PerformanceDataList oList = new PerformanceDataList();
            PerformanceData oData = new PerformanceData();
            PerformanceDataCheck oCheck = new PerformanceDataCheck();
            bool bExists = false;

            oService.Proxy = new WebProxy(ProxyUrl);
            oList.InstallGuid = oCheck.InstallGuid = Guid.NewGuid();
            oData.ParadigmGuid = oCheck.ParadigmGuid = Guid.NewGuid();
            oData.UserID = oCheck.UserID = Guid.NewGuid();
            oData.FileDate = oCheck.FileDate = new DateTime(2011, 3, 14);
            oCheck.FileType = PerformanceDataFileType.Autoloader;
            oList.Add(oData);

            Assert.Equal(ReturnCodes.Success, oService.SendPerformanceData(Encode(oList.GetSerialization())));
            // The same bExists is passed by ref both times, so the second call must set it back to
            // false for the final assertion to hold.
            Assert.Equal(ReturnCodes.Success, oService.DoesPerformanceDataExist(Encode(oCheck.GetSerialization()), ref bExists));
            Assert.True(bExists);

            // Shifting FileDate by one day shows that the existence check matches on the date as
            // well as the GUIDs.
            oCheck.FileDate = oCheck.FileDate.AddDays(1);
            Assert.Equal(ReturnCodes.Success, oService.DoesPerformanceDataExist(Encode(oCheck.GetSerialization()), ref bExists));
            Assert.False(bExists);
        }

        [Fact]
        public void SafetyNetProxyLoadsEveryServedFile()
        {
            BaseCampSafetyNet.WebServices.Service1 oService = new BaseCampSafetyNet.WebServices.Service1();
            string sName = Guid.NewGuid() + ".dll";
            string sXML = string.Empty;
            BaseCampFileList oList = new BaseCampFileList();

            oService.Proxy = new WebProxy(ProxyUrl);
            Directory.CreateDirectory(Path.Combine(DataFolder, "files"));
            // Bytes 0 and 255 check that binary content survives. The server lists the file with a
            // leading backslash, as the lookup below expects.
            File.WriteAllBytes(Path.Combine(DataFolder, "files", sName), new byte[] { 0, 1, 255 });

            Assert.Equal(ReturnCodes.Success, oService.IsAlive());
            Assert.Equal(ReturnCodes.Success, oService.LoadAllBaseCampFilesUncompressed(ref sXML));
            oList.LoadSerialization(sXML);
            Assert.Equal(new byte[] { 0, 1, 255 }, oList.Single(o => o.FileName == @"\" + sName).FileData);
        }

        [Fact]
        public void MailSentThroughTheRelayLandsInItsFolder()
        {
            string sSubject = Guid.NewGuid().ToString();
            IWebProxy oDefaultProxy = WebRequest.DefaultWebProxy;

            WebRequest.DefaultWebProxy = new WebProxy(ProxyUrl);
            try
            {
                // The body's angle brackets and ampersand must arrive unchanged in the stored
                // mail.
                Assert.True(new Email().SendMail(new EmailData("ops@example.com", "basecamp@example.com", sSubject, "Disk <full> & slow"), null));
            }
            finally
            {
                WebRequest.DefaultWebProxy = oDefaultProxy;
            }

            // The GUID subject picks this test's message out of earlier ones in the mail folder.
            string sMail = Directory.GetFiles(Path.Combine(DataFolder, "mail")).Select(File.ReadAllText).Single(s => s.Contains(sSubject));
            Assert.Contains("To: ops@example.com", sMail);
            Assert.Contains("Disk <full> & slow", sMail);
        }
    }
}
