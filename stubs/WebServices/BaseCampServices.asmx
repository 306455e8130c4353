<%@ WebService Language="C#" Class="BaseCampServices" %>
// Stand-in for the BaseCamp web service on the vendor's servers: the operations the service, the tray and
// SafetyNet call. Its state is a folder, BASECAMP_WEB_DATA:
//   files/        the BaseCamp files it hands out
//   performance/  the performance data it received, one XML file per upload
//   errors/       the error reports it received, one XML file each
//   throttling/   the current run count of each application name, one file each
//   settings/     MaxSimultaneousRuns (default 5), ErrorLoggingPercent (default 100), a number per file
// The data arrives as the product sends it (encrypted, deflated, base64); the product's Encryption reads it.
// The licence server refuses every licence.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web.Services;
using BaseCampCommon;

[WebService(Namespace = "http://tempuri.org/")]
public class BaseCampServices : WebService
{
    private static object m_oThrottlingLock = new object();

    #region Operations
    [WebMethod]
    public ReturnCodes IsAlive()
    {
        return ReturnCodes.Success;
    }

    /// <summary>
    /// Every file of the files folder, named as in the install folder (\name).
    /// </summary>
    [WebMethod]
    public ReturnCodes LoadAllBaseCampFilesUncompressed(ref string sXML)
    {
        BaseCampFileList oList = new BaseCampFileList();

        foreach (string sFile in Directory.GetFiles(GetFolder("files")))
        {
            BaseCampFile oFile = new BaseCampFile();
            oFile.FileName = @"\" + Path.GetFileName(sFile);
            oFile.FileData = File.ReadAllBytes(sFile);
            oFile.FileLength = oFile.FileData.Length;
            oList.Add(oFile);
        }
        sXML = oList.GetSerialization();
        return ReturnCodes.Success;
    }

    [WebMethod]
    public ReturnCodes LoadAutoloaderFiles(ref string sXML)
    {
        return ReturnCodes.DataNotFoundInDatabase;
    }

    [WebMethod]
    public ReturnCodes LoadBaseCampFiles(ref string sXML, bool ForCompare, string[] FilesNeeded, Guid InstallGuid, string ServiceVersion, string TrayVersion)
    {
        return ReturnCodes.DataNotFoundInDatabase;
    }

    [WebMethod]
    public ReturnCodes GetBaseCampIntegrationLicense(ref string sXML, Guid InstallGuid)
    {
        return ReturnCodes.InvalidAuthenticationKey;
    }

    [WebMethod]
    public ReturnCodes LoadBaseCampIntegrationFiles(ref string sXML, bool ForCompare, string[] FilesNeeded, Guid InstallGuid)
    {
        return ReturnCodes.DataNotFoundInDatabase;
    }

    [WebMethod]
    public ReturnCodes SendPerformanceData(string sXML)
    {
        return Store("performance", sXML);
    }

    [WebMethod]
    public ReturnCodes ApplicationErrorLoggingEnabled(string AppName, ref int Percent)
    {
        Percent = GetSetting("ErrorLoggingPercent", 100);
        return ReturnCodes.Success;
    }

    [WebMethod]
    public ReturnCodes WriteApplicationErrorRemote(string sXML)
    {
        return Store("errors", sXML);
    }

    [WebMethod]
    public ReturnCodes WriteErrorRemote(string sXML)
    {
        return Store("errors", sXML);
    }

    /// <summary>
    /// True when a stored upload holds data of the same install, application, user and date.
    /// </summary>
    [WebMethod]
    public ReturnCodes DoesPerformanceDataExist(string sXML, ref bool DataExists)
    {
        PerformanceDataCheck oCheck = new PerformanceDataCheck();

        oCheck.LoadSerialization(Decode(sXML));
        DataExists = false;
        foreach (string sFile in Directory.GetFiles(GetFolder("performance")))
        {
            PerformanceDataList oList = new PerformanceDataList();
            oList.LoadSerialization(File.ReadAllText(sFile));
            foreach (PerformanceData oData in oList)
            {
                if (oList.InstallGuid == oCheck.InstallGuid && oData.ParadigmGuid == oCheck.ParadigmGuid &&
                    oData.UserID == oCheck.UserID && oData.FileDate == oCheck.FileDate)
                    DataExists = true;
            }
        }
        return ReturnCodes.Success;
    }

    [WebMethod]
    public ReturnCodes GetMaxSimultaneousRunsForAppName(string AppName, out int MaxRuns, out int CurrentCount)
    {
        MaxRuns = GetSetting("MaxSimultaneousRuns", 5);
        lock (m_oThrottlingLock)
        {
            CurrentCount = GetCount(AppName);
        }
        return ReturnCodes.Success;
    }

    [WebMethod]
    public ReturnCodes IncrementCurrentCount(string AppName)
    {
        lock (m_oThrottlingLock)
        {
            File.WriteAllText(GetCountFile(AppName), (GetCount(AppName) + 1).ToString());
        }
        return ReturnCodes.Success;
    }

    [WebMethod]
    public ReturnCodes DecrementCurrentCount(string AppName)
    {
        lock (m_oThrottlingLock)
        {
            File.WriteAllText(GetCountFile(AppName), Math.Max(GetCount(AppName) - 1, 0).ToString());
        }
        return ReturnCodes.Success;
    }

    [WebMethod]
    public ReturnCodes WriteRemoteMessage(Guid InstallGuid, string Message)
    {
        return ReturnCodes.Success;
    }

    [WebMethod]
    public ReturnCodes AutoloaderConfigOverridesGetRecordsByAppName(string AppName, out string sXML)
    {
        sXML = string.Empty;
        return ReturnCodes.Success;
    }

    [WebMethod]
    public ReturnCodes GetUseBackupStatus(Guid InstallGuid, string AppName, out bool UseBackup)
    {
        UseBackup = false;
        return ReturnCodes.Success;
    }
    #endregion

    #region State
    private static string GetFolder(string sName)
    {
        return Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("BASECAMP_WEB_DATA"), sName)).FullName;
    }

    private static int GetSetting(string sName, int iDefault)
    {
        string sFile = Path.Combine(GetFolder("settings"), sName);
        return File.Exists(sFile) ? int.Parse(File.ReadAllText(sFile).Trim()) : iDefault;
    }

    private static string GetCountFile(string sAppName)
    {
        return Path.Combine(GetFolder("throttling"), Uri.EscapeDataString(sAppName));
    }

    private static int GetCount(string sAppName)
    {
        return File.Exists(GetCountFile(sAppName)) ? int.Parse(File.ReadAllText(GetCountFile(sAppName))) : 0;
    }

    /// <summary>
    /// Keeps what the product sent, as the XML it encrypted.
    /// </summary>
    private static ReturnCodes Store(string sFolder, string sXML)
    {
        File.WriteAllText(Path.Combine(GetFolder(sFolder), Guid.NewGuid() + ".xml"), Decode(sXML));
        return ReturnCodes.Success;
    }

    /// <summary>
    /// Base64, then deflate, then the product's Encryption, back to the XML text.
    /// </summary>
    private static string Decode(string sData)
    {
        using (DeflateStream oDeflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(sData)), CompressionMode.Decompress))
        using (MemoryStream oOutput = new MemoryStream())
        {
            oDeflate.CopyTo(oOutput);
            return Encoding.UTF8.GetString(new Encryption().Decrypt(oOutput.ToArray()));
        }
    }
    #endregion
}
