/*
 * Wraps the calls this service makes to the Base Camp web service, mapping most failures to a
 * ReturnCodes value instead of throwing. Most methods build a fresh Service1 proxy pointed at the
 * given URL, or at WEB_SERVICE_URL when that is null or empty. Downloads arrive as base64 text
 * that is decoded, decompressed and read back as XML; uploads go the other way: serialize,
 * encrypt, compress, base64. Exceptions are written to the local error log and handed to
 * WriteRemoteError. Only the autoloader file list is cached on disk beside the assembly, so a
 * later call can fall back to the last list the server sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BaseCampCommon;
using Xceed.Compression;
using System.IO;
using System.Xml;
namespace BaseCampService
{
  internal static class DataAccess
  {
    /// <summary>
    /// Assigned to Licenser.LicenseKey right before each compress or decompress call in this class.
    /// </summary>
    private const string COMPRESSION_LICENSE = "<COMPRESSION_LICENSE_KEY>";
    internal const string WEB_SERVICE_URL = "http://services.example/BaseCampWebServices/BaseCampServices.asmx";
    internal const string WEB_SERVICE_URL_TEST = "http://services.example/BaseCampTestWebServices/BaseCampServices.asmx";

    /// <summary>
    /// File name of the autoloader list cache, kept in the folder of this assembly;
    /// WriteCachedAutoloaderFileList writes it and LoadCachedAutoloaderFileList reads it.
    /// </summary>
    private const string CACHED_AUTOLOADER_FILE_LIST_NAME = "CachedAutoloaderFileList.xml";

    /// <summary>
    /// Appends one string per child of the list's root element to List. Fresh server data is cached
    /// first; when the server answers with anything but Success, or any step throws, the cached
    /// copy is used and Success is returned. When neither source gives data, the server's
    /// non-Success code is returned, or NetworkProblems after an exception.
    /// </summary>
    public static ReturnCodes GetAutoloaderFilesList(List<string> List, LogFile ErrorLog, string WebServiceURL, Guid InstallGuid)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;

      if (string.IsNullOrEmpty(WebServiceURL))
        WebServiceURL = WEB_SERVICE_URL;

      try
      {
        string sXML = string.Empty;
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.LoadAutoloaderFiles(ref sXML);
        if (Result == ReturnCodes.Success)
        {
          Licenser.LicenseKey = COMPRESSION_LICENSE;
          // Reverse of the upload chain: base64 to bytes, decompress, then text through
          // Encoding.Default.
          byte[] bXML = System.Convert.FromBase64String(sXML);
          byte[] byOutput = Xceed.Compression.QuickCompression.Decompress(bXML);
          sXML = System.Text.Encoding.Default.GetString(byOutput);
          // true makes ProcessAutoloaderFiles overwrite the cache with this XML, but only after
          // the XML has parsed.
          ProcessAutoloaderFiles(List, ErrorLog, sXML,true, InstallGuid,WebServiceURL);
        }
        else
        {
          //Load from cache
          sXML = LoadCachedAutoloaderFileList (ErrorLog, InstallGuid,WebServiceURL);
          // A missing file or a read error gives null, and an empty file counts the same, so
          // Result keeps the server's code.
          if (!string.IsNullOrEmpty(sXML))
          {
            ProcessAutoloaderFiles(List, ErrorLog, sXML,false, InstallGuid,WebServiceURL);
            // Cached data counts as success, so callers cannot tell a cached list from a fresh one
            // by the return code.
            Result = ReturnCodes.Success;
          }
        }
                
      }
      catch (Exception ex)
      {
        // Also reached when decoding, decompressing or parsing a Success reply throws, so a
        // malformed download falls back to the cache as well.
        Result = ReturnCodes.NetworkProblems;
        try
        {
          // Nested try because the fallback can itself throw, for example when the cached XML does
          // not parse.
          string sXML = LoadCachedAutoloaderFileList(ErrorLog,InstallGuid,WebServiceURL);
          if (!string.IsNullOrEmpty(sXML))
          {
            ProcessAutoloaderFiles(List, ErrorLog, sXML,false, InstallGuid,WebServiceURL);
            Result = ReturnCodes.Success;
          }
          else
          {
            // The original exception is logged only when no cache could stand in; a successful
            // fallback hides it.
            ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
            WriteRemoteError(ex, false, InstallGuid, ErrorLog,WebServiceURL);
          }
        }
        catch (Exception exLoadCache)
        {
          // Both the cache failure and the original exception are logged.
          ErrorLog.Write(exLoadCache);
          ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
          WriteRemoteError(ex, false, InstallGuid, ErrorLog,WebServiceURL);
        }
      }

      return Result;
    }

    /// <summary>
    /// Fills oList from the server's compressed reply. There is no cache here, so a non-Success
    /// code is returned as the server gave it and oList is not loaded.
    /// </summary>
    public static ReturnCodes GetBaseCampFileList(BaseCampFileList oList,
      bool ForCompare, string[] FilesNeeded, LogFile ErrorLog, 
      Guid InstallGuid, string WebServiceURL, string ServiceVersion, string TrayVersion)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;

      if (string.IsNullOrEmpty(WebServiceURL))
        WebServiceURL = WEB_SERVICE_URL;

      try
      {
        string sXML = string.Empty;
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.LoadBaseCampFiles(ref sXML, ForCompare, FilesNeeded,
          InstallGuid, ServiceVersion, TrayVersion);
        if (Result == ReturnCodes.Success)
        {
          Licenser.LicenseKey = COMPRESSION_LICENSE;
          byte[] bXML = System.Convert.FromBase64String(sXML);
          byte[] byOutput = Xceed.Compression.QuickCompression.Decompress(bXML);
          sXML = System.Text.Encoding.Default.GetString(byOutput);
          oList.LoadSerialization(sXML);
        }
      }
      catch (Exception ex)
      {
        Result = ReturnCodes.NetworkProblems;
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog,WebServiceURL);
      }

      return Result;
    }

    /// <summary>
    /// Same download steps as GetBaseCampFileList, with the decoded XML loaded into Licx.
    /// </summary>
    public static ReturnCodes GetBaseCampIntegrationLicense(ref BaseCampIntegrationLicense Licx, LogFile ErrorLog, Guid InstallGuid,string WebServices)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;

      if (string.IsNullOrEmpty(WebServices))
        WebServices = WEB_SERVICE_URL;

      try
      {
        string sXML = string.Empty;
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServices;
        Result = (ReturnCodes)WC.GetBaseCampIntegrationLicense(ref sXML,InstallGuid);
        if (Result == ReturnCodes.Success)
        {
          Licenser.LicenseKey = COMPRESSION_LICENSE;
          byte[] bXML = System.Convert.FromBase64String(sXML);
          byte[] byOutput = Xceed.Compression.QuickCompression.Decompress(bXML);
          sXML = System.Text.Encoding.Default.GetString(byOutput);
          Licx.LoadSerialization(sXML);
        }
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServices);
      }

      return Result;
    }

    /// <summary>
    /// Same download steps as GetBaseCampFileList, with the decoded XML loaded into List.
    /// </summary>
    public static ReturnCodes GetBaseCampIntegrationFileList(ref BaseCampIntegrationFileList List,
      bool ForCompare, string[] FilesNeeded, LogFile ErrorLog, Guid InstallGuid, string WebServiceURL)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;

      if (string.IsNullOrEmpty(WebServiceURL))
        WebServiceURL = WEB_SERVICE_URL;

      try
      {
        string sXML = string.Empty;
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.LoadBaseCampIntegrationFiles(ref sXML, ForCompare, FilesNeeded, InstallGuid);
        if (Result == ReturnCodes.Success)
        {
          Licenser.LicenseKey = COMPRESSION_LICENSE;
          byte[] bXML = System.Convert.FromBase64String(sXML);
          byte[] byOutput = Xceed.Compression.QuickCompression.Decompress(bXML);
          sXML = System.Text.Encoding.Default.GetString(byOutput);
          List.LoadSerialization(sXML);
        }
      }
      catch (Exception ex)
      {
        Result = ReturnCodes.NetworkProblems;
        ErrorLog.Write(ex);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }

    /// <summary>
    /// No try block: a connection failure throws to the caller instead of becoming NetworkProblems.
    /// </summary>
    public static ReturnCodes IsAlive(string WebServiceURL)
    {
      if (string.IsNullOrEmpty(WebServiceURL))
        WebServiceURL = WEB_SERVICE_URL;

      BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
      WC.Url = WebServiceURL;
      return WC.IsAlive();
    }

    /// <summary>
    /// Sends PDL as encrypted, compressed, base64 text. If anything throws before the service
    /// answers, NetworkProblems is returned.
    /// </summary>
    public static ReturnCodes SendPerformanceData(PerformanceDataList PDL,
      LogFile ErrorLog, string WebServiceURL, Guid InstallGuid)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;

      if (string.IsNullOrEmpty(WebServiceURL))
        WebServiceURL = WEB_SERVICE_URL;

      try
      {
        string sXML = PDL.GetSerialization();
        Encryption Encrypt = new Encryption();
        byte[] byData = Encrypt.UnicodeEncrypt(sXML);
        Licenser.LicenseKey = COMPRESSION_LICENSE;
        // Deflated at the highest level. DoesPerformanceDataExist, WriteApplicationErrorRemote and
        // WriteRemoteError use the same chain.
        byte[] Output = Xceed.Compression.QuickCompression.Compress(byData, CompressionMethod.Deflated,
          CompressionLevel.Highest);
        sXML = System.Convert.ToBase64String(Output);
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.SendPerformanceData(sXML);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }

    /// <summary>
    /// First asks the service whether error logging is on for client.ClientName and what share of
    /// entries to send, then picks each entry at random. The result is that of the last send, or of
    /// the enabled check when no entry was picked.
    /// </summary>
    public static ReturnCodes WriteApplicationErrorRemote(List<ErrorInformation> errorList,
      ClientConfig client, LogFile errorLog, string webServiceURL)
    {
      ReturnCodes result = ReturnCodes.NetworkProblems;

      if (string.IsNullOrEmpty(webServiceURL))
        webServiceURL = WEB_SERVICE_URL;
      try
      {
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = webServiceURL;

        int percent = 0;
        result = WC.ApplicationErrorLoggingEnabled(client.ClientName, ref percent);

        if (result == ReturnCodes.Success && percent > 0)
        {
          // Seeded with the current millisecond, 0 to 999, so two calls in the same millisecond
          // draw the same sequence.
          Random r = new Random(DateTime.Now.Millisecond);
          foreach (ErrorInformation errInfo in errorList)
          {
            // Next(100) yields 0 to 99. With percent 10, the draws 0 through 10 pass, which is 11
            // of 100. With percent 99 or more, every entry is sent.
            if (r.Next(100) <= percent)
            {
              // Reset before each send, so a send that throws leaves NetworkProblems rather than
              // an earlier Success.
              result = ReturnCodes.NetworkProblems;
              //Convert to xml
              string sXML = errInfo.GetSerialization();
              //Encrypt the XML
              Encryption Encrypt = new Encryption();
              byte[] byData = Encrypt.UnicodeEncrypt(sXML);
              //Compress the data
              Licenser.LicenseKey = COMPRESSION_LICENSE;
              byte[] Output = Xceed.Compression.QuickCompression.Compress(byData, CompressionMethod.Deflated,
                CompressionLevel.Highest);
              //Convert to base64
              sXML = System.Convert.ToBase64String(Output);

              // Each send overwrites result, so an earlier failure is lost when a later send
              // succeeds.
              result = WC.WriteApplicationErrorRemote(sXML);
            }
          }
        }
      }
      catch (Exception ex)
      {
        //Can't do anything
        errorLog.Write(ex);
      }
      return result;
    }

    /// <summary>
    /// Sends oDataCheck through the encrypt, compress and base64 chain; the service's answer comes
    /// back in DataExists.
    /// </summary>
    public static ReturnCodes DoesPerformanceDataExist(PerformanceDataCheck oDataCheck,
      ref bool DataExists, LogFile ErrorLog, string WebServiceURL, Guid InstallGuid)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;

      if (string.IsNullOrEmpty(WebServiceURL))
        WebServiceURL = WEB_SERVICE_URL;

      try
      {
        string sXML = oDataCheck.GetSerialization();
        Encryption Encrypt = new Encryption();
        byte[] byData = Encrypt.UnicodeEncrypt(sXML);
        Licenser.LicenseKey = COMPRESSION_LICENSE;
        byte[] Output = Xceed.Compression.QuickCompression.Compress(byData, CompressionMethod.Deflated,
          CompressionLevel.Highest);
        sXML = System.Convert.ToBase64String(Output);
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.DoesPerformanceDataExist(sXML, ref DataExists);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }

    public static ReturnCodes CheckForThrottling(out int MaxRuns, out int CurrentCount,
      ClientConfig Rec,
      LogFile ErrorLog, string WebServiceURL, Guid InstallGuid)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;
      // -1 is what callers see for both counts when the service call throws before assigning them.
      MaxRuns = -1;
      CurrentCount = -1;

      try
      {
        if (string.IsNullOrEmpty(WebServiceURL))
        {
          WebServiceURL = WEB_SERVICE_URL;
        }
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        // Counts are looked up by Rec.ClientName.
        Result = WC.GetMaxSimultaneousRunsForAppName(Rec.ClientName,
          out MaxRuns, out CurrentCount);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }

    /// <summary>
    /// Asks the service to raise the current count for Rec.ClientName. DecrementThrottlingCount is
    /// its counterpart, and neither method checks the MaxRuns from CheckForThrottling.
    /// </summary>
    public static ReturnCodes IncrementThrottlingCount(ClientConfig Rec,
      LogFile ErrorLog, string WebServiceURL, Guid InstallGuid)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;
      try
      {
        if (string.IsNullOrEmpty(WebServiceURL))
        {
          WebServiceURL = WEB_SERVICE_URL;
        }
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.IncrementCurrentCount(Rec.ClientName);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }

    public static ReturnCodes DecrementThrottlingCount(ClientConfig Rec,
      LogFile ErrorLog, string WebServiceURL, Guid InstallGuid)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;

      try
      {
        if (string.IsNullOrEmpty(WebServiceURL))
        {
          WebServiceURL = WEB_SERVICE_URL;
        }
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.DecrementCurrentCount(Rec.ClientName);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }

    public static ReturnCodes WriteRemoteMessage(Guid InstallGuid, string Message,
      LogFile ErrorLog, string WebServiceURL)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;
      try
      {
        if (string.IsNullOrEmpty(WebServiceURL))
        {
          WebServiceURL = WEB_SERVICE_URL;
        }
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        // Message is sent as plain text, without the encrypt and compress chain used for error
        // reports.
        Result = WC.WriteRemoteMessage(InstallGuid, Message);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }

    public static ReturnCodes AutoloaderConfigOverridesGetRecordsByAppName(string AppName,
      LogFile ErrorLog, string WebServiceURL, out string sXML, Guid InstallGuid)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;
      // Set first so the out value is defined even when the call throws. No decoding is applied to
      // it here, unlike the downloaded file lists.
      sXML = string.Empty;
      try
      {
        if (string.IsNullOrEmpty(WebServiceURL))
        {
          WebServiceURL = WEB_SERVICE_URL;
        }
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.AutoloaderConfigOverridesGetRecordsByAppName(AppName,
          out sXML);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }

    public static ReturnCodes GetUseBackupStatus(Guid installGuid, ClientConfig Rec, LogFile ErrorLog, string WebServiceURL)
    {
      ReturnCodes Result = ReturnCodes.NetworkProblems;
      bool bUseBackup = false;
      try
      {
        if (string.IsNullOrEmpty(WebServiceURL))
        {
          WebServiceURL = WEB_SERVICE_URL;
        }
        BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
        WC.Url = WebServiceURL;
        Result = WC.GetUseBackupStatus(installGuid, Rec.ClientName,out bUseBackup);
        // Copied even when Result is not Success, taking whatever the service set. When the call
        // throws, Rec.UseBackup is left unchanged.
        Rec.UseBackup = bUseBackup;
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, installGuid, ErrorLog, WebServiceURL);
      }

      return Result;
    }
    #region Remote Error Writing
    /// <summary>
    /// Builds a BaseCampError of type Tray from Error, but sends it only when Override is true.
    /// Errors while sending are logged locally and not passed back into this method, so it cannot
    /// call itself.
    /// </summary>
    public static void WriteRemoteError(Exception Error, bool Override, Guid InstallGuid, 
      LogFile ErrorLog, string WebServices)
    {
      if (string.IsNullOrEmpty(WebServices))
        WebServices = WEB_SERVICE_URL;

      BaseCampError BCER = new BaseCampError();
      BCER.InstallGuid = InstallGuid;
      BCER.Type = BaseCampErrorType.Tray;
      BCER.Message = Error.Message;
      BCER.Source = Error.Source;
      BCER.StackTrace = Error.StackTrace;

      if (Override)
      {
        try
        {
          //Convert to xml
          string sXML = BCER.GetSerialization();
          //Encrypt the XML
          Encryption Encrypt = new Encryption();
          byte[] byData = Encrypt.UnicodeEncrypt(sXML);
          //Compress the data
          Licenser.LicenseKey = COMPRESSION_LICENSE;
          byte[] Output = Xceed.Compression.QuickCompression.Compress(byData, CompressionMethod.Deflated, CompressionLevel.Highest);
          //Convert to base64
          sXML = System.Convert.ToBase64String(Output);
          //Write the data
          BaseCampService.WebServices.Service1 WC = new BaseCampService.WebServices.Service1();
          WC.Url = WebServices;
          WC.WriteErrorRemote(sXML);
        }
        catch (Exception ex)
        {
          //Ok, we are in a loop here.
          ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        }
      }
    }
    #endregion

    #region Autoloader File Caching
    /// <summary>
    /// Replaces the cache file beside this assembly. Errors are logged and swallowed, so a failed
    /// cache write never stops ProcessAutoloaderFiles from filling the list.
    /// </summary>
    private static void WriteCachedAutoloaderFileList(LogFile ErrorLog, string xml, Guid InstallGuid, string WebServiceURL)
    {
      try
      {
        string sLocation = typeof(DataAccess).Assembly.Location;
        // Keeps the directory part of the assembly path, up to the last backslash. A path without
        // one makes Substring throw, which the catch logs.
        sLocation = sLocation.Substring(0, sLocation.LastIndexOf("\\"));
        string sFile = Path.Combine(sLocation, CACHED_AUTOLOADER_FILE_LIST_NAME);
        if (File.Exists(sFile))
          File.Delete(sFile);
        File.WriteAllText(sFile, xml);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false,InstallGuid,ErrorLog,WebServiceURL);
      }
    }

    /// <summary>
    /// Returns the cached XML text, or null when the file is missing or cannot be read.
    /// </summary>
    private static string LoadCachedAutoloaderFileList(LogFile ErrorLog,Guid InstallGuid,string WebServiceURL)
    {
      try
      {
        string sLocation = typeof(DataAccess).Assembly.Location;
        sLocation = sLocation.Substring(0, sLocation.LastIndexOf("\\"));
        string sFile = Path.Combine(sLocation, CACHED_AUTOLOADER_FILE_LIST_NAME);
        if (File.Exists(sFile))
          return File.ReadAllText(sFile);
      }
      catch (Exception ex)
      {
        ErrorLog.Write(ex.Message, ex.Source, ex.StackTrace);
        WriteRemoteError(ex, false, InstallGuid,ErrorLog,WebServiceURL);
      }

      return null;
    }

    /// <summary>
    /// Parses xml before caching it, so text that does not parse throws to the caller and never
    /// reaches the cache. For example, a root with children "a.dll" and "b.dll" appends both after
    /// any entries List already holds, duplicates included.
    /// </summary>
    private static void ProcessAutoloaderFiles(List<string> List, LogFile ErrorLog, string xml,bool cacheData,Guid InstallGuid,string WebServiceURL)
    {
      XmlDocument xmlDoc = new XmlDocument();
      // With no resolver, external DTDs or entities named in the reply are not fetched.
      xmlDoc.XmlResolver = null;
      xmlDoc.LoadXml(xml);

      if (cacheData)
      {
        WriteCachedAutoloaderFileList(ErrorLog, xml,InstallGuid,WebServiceURL);
      }

      XmlNode root = xmlDoc.DocumentElement;

      foreach (XmlNode nodeRoot in root.ChildNodes)
      {
        List.Add(nodeRoot.InnerText);
      }
    }
    #endregion
  }
}
