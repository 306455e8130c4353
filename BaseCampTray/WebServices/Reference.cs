namespace BaseCampTray.WebServices {
    using System.Web.Services;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum ReturnCodes {
        
        /// <remarks/>
        BadUserNameOrPassword,
        
        /// <remarks/>
        NetworkProblems,
        
        /// <remarks/>
        InvalidSessionID,
        
        /// <remarks/>
        BadUserID,
        
        /// <remarks/>
        Success,
        
        /// <remarks/>
        SystemClosed,
        
        /// <remarks/>
        UserLocked,
        
        /// <remarks/>
        SystemError,
        
        /// <remarks/>
        QuoteExpired,
        
        /// <remarks/>
        QuoteInvalid,
        
        /// <remarks/>
        ServerError,
        
        /// <remarks/>
        DataConcurrencyError,
        
        /// <remarks/>
        DBNull,
        
        /// <remarks/>
        AccessServerDatabaseError,
        
        /// <remarks/>
        InvalidDirectory,
        
        /// <remarks/>
        InvalidFile,
        
        /// <remarks/>
        QuoteLocked,
        
        /// <remarks/>
        UserNotFound,
        
        /// <remarks/>
        Canceled,
        
        /// <remarks/>
        SupportIssue,
        
        /// <remarks/>
        SuccessButPasswordAboutToExpire,
        
        /// <remarks/>
        PasswordExpired,
        
        /// <remarks/>
        DataNotFoundInDatabase,
        
        /// <remarks/>
        NotFinished,
        
        /// <remarks/>
        InvalidUserForApplication,
        
        /// <remarks/>
        InvalidAuthenticationKey,
        
        /// <remarks/>
        InactiveUser,
        
        /// <remarks/>
        QuoteHasBeenArchived,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void WriteErrorRemoteCompletedEventHandler(object sender, WriteErrorRemoteCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void IncrementCurrentCountCompletedEventHandler(object sender, IncrementCurrentCountCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void DecrementCurrentCountCompletedEventHandler(object sender, DecrementCurrentCountCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void GetMaxSimultaneousRunsForAppNameCompletedEventHandler(object sender, GetMaxSimultaneousRunsForAppNameCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void WriteRemoteMessageCompletedEventHandler(object sender, WriteRemoteMessageCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void LoadAutoloaderFilesCompletedEventHandler(object sender, LoadAutoloaderFilesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void AutoloaderConfigOverridesGetRecordsByAppNameCompletedEventHandler(object sender, AutoloaderConfigOverridesGetRecordsByAppNameCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void LoadBaseCampFilesCompletedEventHandler(object sender, LoadBaseCampFilesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void GetUseBackupStatusCompletedEventHandler(object sender, GetUseBackupStatusCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void LoadAllBaseCampFilesUncompressedCompletedEventHandler(object sender, LoadAllBaseCampFilesUncompressedCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void LoadBaseCampIntegrationFilesCompletedEventHandler(object sender, LoadBaseCampIntegrationFilesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void GetBaseCampIntegrationLicenseCompletedEventHandler(object sender, GetBaseCampIntegrationLicenseCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void DoesPerformanceDataExistCompletedEventHandler(object sender, DoesPerformanceDataExistCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void SendPerformanceDataCompletedEventHandler(object sender, SendPerformanceDataCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    public delegate void IsAliveCompletedEventHandler(object sender, IsAliveCompletedEventArgs e);
}
