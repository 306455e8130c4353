/*
 * Shared enumerations used by the service, the tray and the launched programs:
 * installed-application and sync-result flag sets, exit codes grouped by numeric range, updater
 * contexts and failure causes, configurator kinds, IPC support states, return codes and
 * timed-operation identifiers. Members without an explicit value take their position, counting
 * from zero, so inserting or reordering one renumbers every later member wherever the numbers are
 * compared or stored. InstalledApplications and SyncAllInternalUsersExitCodes are bit flags whose
 * values combine with a bitwise OR; for example, a sync that fails on
 * GetGlobalPreferencesChangesFailed and AddUpdateClientsToReportsFailed reports 8 + 64 = 72. A
 * flag value of zero means no bit is set. Because HasFlag with a zero argument is always true,
 * Success and None are tested by comparing for equality.
 */
using System;

namespace BaseCampCommon
{
    /// <summary>
    /// Enumeration of different sales interaction tools.
    /// </summary>
    [Flags]
    public enum InstalledApplications
    {
        /// <summary>
        /// No Installed Applications installed
        /// </summary>
        None = 0,
        /// <summary>
        /// Fenevision Installed
        /// </summary>
        Fenevision = 1,
        /// <summary>
        /// Edgenet Installed
        /// </summary>
        Edgenet = 2
    }

    /// <summary>
    /// Enumeration of different types of external performance data files 
    /// </summary>
    public enum PerformanceDataFileType
    {
        /// <summary>
        /// None takes the value 0, so a field of this type that was never assigned reads as None.
        /// </summary>
        None,
        Autoloader,
        ParadigmPlus,
        Configurator,
        Integration
    }

    /// <summary>
    /// Disposition of BaseCamp silent package's binary patch attempted configuration
    /// </summary>
    public enum AutoloaderBaseCampBinaryPatchResult
    {
        /// <summary>
        /// Didn't even know whether we attempted to patch PKEditor config or not
        /// </summary>
        None,
        /// <summary>
        /// We didn't attempt to patch PKEditor because it wasn't included in the package
        /// </summary>
        NotIncluded,
        /// <summary>
        /// We were not even hopeful that we could try to patch because the installation
        /// check indicated neither a PKEditor cache, PKEditor folder given in settings,
        /// or a Masterpoint installation.
        /// </summary>
        NotAttempted,
        /// <summary>
        /// We found one or more installations, we successfully patched the configs.
        /// </summary>
        Successful,
        /// <summary>
        /// We found one or more installations, we unsuccessfully patched the configs.
        /// </summary>
        Unsuccessful
    }

    /// <summary>
    /// Whether a seriously outdated cancel was due to user intervention
    /// </summary>
    public enum AutoloaderBaseCampCancelType
    {
        /// <summary>
        /// No cancel occurred
        /// </summary>
        None,
        /// <summary>
        /// A person made a decision to cancel the silent update before it could start.
        /// </summary>
        UserCanceled,
        /// <summary>
        /// The user wanted this thing updated NOW!
        /// </summary>
        UserUpdateNow,
        /// <summary>
        /// The user wasn't paying attention so we just cancelled for them
        /// </summary>
        AutoCancel
    }

    /// <summary>
    /// Different types of tray metrics the autoloader needs to check/report for. 
    /// </summary>
	public enum AutoloaderBaseCampMetricType 
	{
		/// <summary>
		/// These take the values 0 to 3 by position, so BaseCampService is the default.
		/// </summary>
		BaseCampService,
		BaseCampSilent,
		SilentMode,
		UIMode
	}

    /// <summary>
    /// Enumeration of AutoLoader exit codes
    /// 0 - 99: Value for standard silent exits
    /// 100 - 199: Silent Exits from Base Camp
    /// 200 +: Value for standard exits
    /// </summary>
    public enum AutoloaderExitCodes
    {
        /// <summary>
        /// The ManualRun block is not a fixed +200 copy of the silent block. Codes 0 to 7 map by
        /// adding 200, for example InvalidCache 7 becomes ManualRunInvalidCache 207.
        /// ThrottlingDenial 8 and BaseCampThrottlingDenial 107 have no manual counterpart.
        /// </summary>
        Success = 0,
        ErrorOccurred = 1,
        AutoloaderUpdateNeeded = 2,
        AutoloaderRunning = 3,
        LoginFailed = 4,
        NoUpdatesNeeded = 5,
        Canceled = 6,
        InvalidCache = 7,
        ThrottlingDenial = 8,
        //100's are special values just for base camp exits
        CannotConnectToServer = 100,
        /// <summary>
        /// This block continues from 100 in the same order the ManualRun block repeats from 208
        /// onward, so 101 pairs with 209 and 106 with 214.
        /// </summary>
        AutoloaderUnexpectedShutdown = 101,
        AutoloaderHeartbeatStale = 102,
        CacheUpdatedAndSuccess = 103,
        CacheUpdatedAndAutoloaderRunning = 104,
        CacheUpdatedAndErrorOccurred = 105,
        BaseCampVersionMismatch = 106,
        /// <summary>
        /// This is the last base camp code. It has no ManualRun counterpart, so a manual run cannot
        /// report throttling separately.
        /// </summary>
        BaseCampThrottlingDenial = 107,
        //200's are values for manual runs, so that the autoloader won't think these means success, error occurred, no updates needed, etc
        ManualRunSuccess = 200,
        ManualRunErrorOccurred = 201,
        ManualRunAutoloaderUpdateNeeded = 202,
        ManualRunAutoloaderRunning = 203,
        ManualRunLoginFailed = 204,
        ManualRunNoUpdatesNeeded = 205,
        ManualRunCanceled = 206,
        ManualRunInvalidCache = 207,
        /// <summary>
        /// The value 208 mirrors CannotConnectToServer 100, not ThrottlingDenial 8. From here to
        /// 214, each manual code equals its base camp code plus 108.
        /// </summary>
        ManualRunCannotConnectToServer = 208,
        ManualRunAutoloaderUnexpectedShutdown = 209,
        ManualRunAutoloaderHeartbeatStale = 210,
        ManualRunCacheUpdatedAndSuccess = 211,
        ManualRunCacheUpdatedAndAutoloaderRunning = 212,
        ManualRunCacheUpdatedAndErrorOccurred = 213,
        ManualRunBaseCampVersionMismatch = 214
    }

    /// <summary>
    /// Enumeration of different AutoLoaderUpdater run context types
    /// </summary>
    public enum AutoloaderUpdaterContext
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named context and can be read
        /// as "not set".
        /// </summary>
        Manual = 1,
        Repair = 2,
        BaseCamp = 3,
        SilentMode = 4,
        ApplicationMode = 5
    }

    /// <summary>
    /// Different causes for AutoloaderUpdater failure.
    /// </summary>
    public enum AutoloaderUpdaterFailureCodes
    {
        /// <summary>
        /// None is 0 and means the updater did not fail. The other members count up from 1 in the
        /// order listed.
        /// </summary>
        None,
        InvalidConfigurationFile,
        ErrorRetrievingAutoloaderFilesList,
        ErrorDownloadingFiles,
        ErrorCopyingFiles
    }

    /// <summary>
    /// Enumeration of the location the error occurred -- service or tray. This is for logging purposes.
    /// </summary>
    public enum BaseCampErrorType
    {
        /// <summary>
        /// Service is 0 and Tray is 1, so an unassigned value reads as Service.
        /// </summary>
        Service,
        Tray
    }

    /// <summary>
    /// Enumeration of the types of cache an autoloader can run off of.
    /// </summary>
    public enum CacheTypes
    {
        /// <summary>
        /// None is 0, meaning no cache is in use. Local is 1 and Network is 2.
        /// </summary>
        None,
        Local,
        Network
    }

    /// <summary>
    /// Enumeration of different types of configurator sessions
    /// </summary>
    public enum ConfiguratorTypes
    {
        /// <summary>
        /// ErrorCode is pinned to -1 so that the valid kinds start at 0: WindowAndDoor is 0, SKU is
        /// 5, Catalog is 8 and CustomImport is 15. A default-initialized value therefore reads as
        /// WindowAndDoor, not as ErrorCode.
        /// </summary>
        ErrorCode = -1,
        WindowAndDoor, 
        NonConfigPart, 
        Housing, 
        CustomLineItem, 
        NoConfigurator,
        SKU, 
        Die, 
        NonConfigPartCustom, 
        Catalog, 
        NCPCatalog,
        CancellationFee, 
        ManualLineType, 
        ValueAdd, 
        Part,
        ServiceOrder,
        CustomImport
    }

    /// <summary>
    /// Different status of IPC support in our apps/assemblies
    /// </summary>
	public enum IPCStatus 
	{
		/// <summary>
		/// FENMEROProcess.CheckIPC returns Error when reading the executable's version throws.
		/// BuildLaunchParams treats Error exactly like False, falling back to plain command-line
		/// credentials.
		/// </summary>
		False, 
		True,
		Error
	}

    /// <summary>
    /// Types of Timed Info operations that contain start/end.
    /// </summary>
    public enum MarketingMessageTypes
    {
        /// <summary>
        /// Scheduled is 0 and NonScheduled is 1.
        /// </summary>
        Scheduled,
        NonScheduled
    }

     /// <summary>
     /// Kinds of preference record. None is 0 and is the default, and Product, Pricing and
     /// PricingProfile follow as 1 to 3.
     /// </summary>
     public enum PreferenceTypes
     {
         None,
         Product,
         Pricing,
         PricingProfile
     }

    /// <summary>
    /// Enumeration of return codes for each controller and internal server.
    /// </summary>
    public enum ReturnCodes
    {
        /// <summary>
        /// Success is 4, not 0, so a default-initialized value reads as BadUserNameOrPassword;
        /// check for Success explicitly. The member order matches the ReturnCodes enum in the web
        /// service reference, so both map each name to the same number and must be changed
        /// together.
        /// </summary>
        BadUserNameOrPassword,
        NetworkProblems,
        InvalidSessionID,
        BadUserID,
        Success,
        SystemClosed,
        UserLocked,
        SystemError,
        QuoteExpired,
        QuoteInvalid,
        ServerError,
        DataConcurrencyError,
        DBNull,
        AccessServerDatabaseError,
        InvalidDirectory,
        InvalidFile,
        QuoteLocked,
        UserNotFound,
        Canceled,
        SupportIssue,
        SuccessButPasswordAboutToExpire,
        PasswordExpired,
        DataNotFoundInDatabase,
        NotFinished,
        InvalidUserForApplication,
        InvalidAuthenticationKey,
        InactiveUser,
        QuoteHasBeenArchived
    }


    /// <summary>
    /// Flags enumeration indicating stepwise updates that occurred during TrainingDatabase sync
    /// </summary>
    [Flags]
    public enum SyncAllInternalUsersExitCodes
    {
        /// <summary>
        /// All updates successful, no error occurred
        /// </summary>
        Success = 0,
        /// <summary>
        /// Authentication for this script with the server failed, therefore nothing was done
        /// </summary>
        AuthenticationFailed = 1,
        /// <summary>
        /// Could not get a connection to the remote server
        /// </summary>
        NoRemoteDataAccessSQL = 2,
        /// <summary>
        /// Updating of EntitySecurityGroup to TrainingDatabase failed
        /// </summary>
        AddUpdateSecurityGroupsFailed = 4,
        /// <summary>
        /// Retrieving global preference changes from server failed
        /// </summary>
        GetGlobalPreferencesChangesFailed = 8,
        /// <summary>
        /// Stepping in to TrainingDatabase changes failed
        /// </summary>
        AddUpdateGlobalPreferencesChangesFailed = 16,
        /// <summary>
        /// Getting reporting configurations from server failed
        /// </summary>
        GetClientsToReportsFailed = 32,
        /// <summary>
        /// Stepping in to TrainingDatabase changes failed
        /// </summary>
        AddUpdateClientsToReportsFailed = 64,
        /// <summary>
        /// Getting reporting setting configurations from server failed
        /// </summary>
        GetReportingAssociationSettingFailed = 128,
        /// <summary>
        /// Stepping in to TrainingDatabase changes failed
        /// </summary>
        AddUpdateReportingAssociationSettingFailed = 256,
        /// <summary>
        /// Updates to companies' accessory management ACL configurations failed
        /// </summary>
        AddUpdateAccessoryManagementRecordsFailed = 512,
        /// <summary>
        /// Updates to companies' discount codes failed
        /// </summary>
        AddUpdateDiscountCodesFailed = 1024,
        /// <summary>
        /// Updates to active users and their licensed applications failed
        /// </summary>
        AddUpdateLicensedApplicationsFailed = 2048,
        /// <summary>
        /// Updates to shipping branch data failed.
        /// </summary>
        AddUpdateShippingBranches = 4096,
        /// <summary>
        /// Failure when trying to replace training database data
        /// </summary>
        AddUpdateTrainingDataFailed = 8192,
        /// <summary>
        /// Can't update training conversion data
        /// </summary>
        AddUpdateDeferredConversionDataFailed = 16384,
        /// <summary>
        /// We didn't actually update anything because there were no active internal users in the system.
        /// This usually happens when testing sandboxes end their contracts and there are no users demoing Masterpoint anymore.
        /// </summary>
        NoClientsForUsersException = 32768,
        /// <summary>
        /// An exception not accounted for by our internal code was encountered. Contact application team if you receive this.
        /// </summary>
        UnknownException = 65536
    }

    /// <summary>
    /// Enumeration of different time operations.
    /// </summary>
    public enum TimedInfoOperation
    {
        /// <summary>
        /// The general operations take the values 0 to 21 by position, from None through
        /// RetailLoginProcessingOnly. The configuration operations below are pinned from 10000 up,
        /// so appending general members cannot collide with them.
        /// </summary>
        None,
        Login,
        QuoteSaveProcessing,
        QuoteSaveWorkflow,
        QuoteOrderProcessing,
        QuoteOrderWorkflow,
        QuoteDownload,
        LineCreated,
        ParadigmPlusOpen,
        QuoteCopyProcessing,
        QuoteCopyWorkflow,
        QuoteAlternateProcessing,
        QuoteAlternateWorkflow,
        RemoteServerConnection,
        Authentication,
        LoginSync,
        RetailLogin,
        ViewReport,
        PrintReport,
        LineCopyWorkflow,
        LineCopyToQuoteWorkflow,
        /// <summary>
        /// New general operations belong after this member. They would receive 22 onward, which
        /// stays far below the 10000 block.
        /// </summary>
        RetailLoginProcessingOnly,
        #region Line Item Configuration - Passing configurator type as value returned from EventLog TimedInfoOperation.
        /// <summary>
        /// Any configuration. Use as parameter to only get the timings for completed windows.
        /// </summary>
        ConfigurationAny = 10000,

        /// <summary>
        /// Time to get a completed, validated, priced configuration on the screen.
        /// </summary>
        ConfigurationAccepted = 10001,
        /// <summary>
        /// Time to get a configuration that had already been completed back onto the screen for editing.
        /// </summary>
        ConfigurationEdited = 10002,
        /// <summary>
        /// Time to update the database with the configuration and then return to the QMA after firing the FinalAnswer console command.
        /// </summary>
        ConfigurationAcceptToLineItem = 10003,
        /// <summary>
        /// Time to start a question change to when the question has been processed.
        /// </summary>
        WindowQuestionChange = 10004,
        /// <summary>
        /// Holds the timing for how long it takes to change the wrapping questions from the point the question change is made to when the change is fully processed.
        /// </summary>
        WrappingQuestionChange = 10005,
        /// <summary>
        /// Time to change a single window's dimensions
        /// </summary>
        WindowDimensionChange = 10006,
        /// <summary>
        /// Time to validate/price a whole windowset after changing the dimensions.
        /// </summary>
        WindowsetDimensionChange = 10007,
        /// <summary>
        /// Time to validate/price a whole group after changing window dimensions.
        /// </summary>
        WindowGroupDimensionChange = 10008,
        /// <summary>
        /// Time it takes to process and load specific grille app
        /// </summary>
        GrilleAppChange = 10009,
        /// <summary>
        ///  Time it takes to process and load specific grille pattern
        /// </summary>
        GrillePatternChange = 10010,
        /// <summary>
        /// Time it takes to change a specific window's application question based on the window's position.
        /// </summary>
        GrilleAppQuestionChange = 10011,
        /// <summary>
        /// Time it takes to change a specific grille pattern question based on the window's position.
        /// </summary>
        GrillePatternQuestionChange = 10012,
        /// <summary>
        /// Time it takes to change questions related to layout (single window, prehung, etc)
        /// </summary>
        LayoutQuestionChange = 10013,
        /// <summary>
        /// Time it takes to get a product from the point of answering the last question necessary for a set of pricing attributes/model numbers. This would be a "fast" product because it does not require
        /// manual validation or answering any questions.
        /// </summary>
        Pricing = 10014,
        /// <summary>
        /// Time it takes to process changes to the line item description including answer choices, window type, and unit details.
        /// </summary>
        LineItemDescription = 10015,
        /// <summary>
        /// Time it takes to complete change of stackable unit choice (eg "along the stack" or "across the stack").
        /// </summary>
        StackUnit = 10016,
        /// <summary>
        /// Timing of loading the new configurator HTML dialog
        /// </summary>
        ConfiguratorLaunchNew = 10017,
        /// <summary>
        /// Time it takes to make a Product Selection Answer from the final product selection question change until we can load a DEC configuration
        /// </summary>
        FinalProductSelectionAnswerToDEC=10018,
        /// <summary>
        /// Time to change ProductSelectioNQuestion including renewer model and all the line item processing 
        /// </summary>
        ProductSelectionQuestionChange=10019,
        /// <summary>
        /// Time it takes to edit a line.
        /// </summary>
        ConfiguratorLaunchEdit=10020
        #endregion
    }

    /// <summary>
    /// Enumeration for the different objects we run timers for.
    /// </summary>
    public enum TimerObjects
    {
        /// <summary>
        /// These take the values 0 to 6 by position, so Autoloader is the default.
        /// </summary>
        Autoloader,
        AutoFind,
        Restart,
        PerformanceData,
        Integration,
        IntegrationUpdates,
        EmailQueue
    }

    /// <summary>
    /// Enumeration for handling the different cases in the TryRun utility function a TrayControl function
    /// </summary>
    public enum TryRunCases
    {
        /// <summary>
        /// The explicit values equal the positions, so reordering members here does not change
        /// their numbers.
        /// </summary>
        Autoloader = 0,
        Updater = 1,
        Integration = 2,
        IntegrationUpdates = 3
    }

    /// <summary>
    /// Enumeration of the different user types.
    /// </summary>
    public enum UserTypes
    {
        /// <summary>
        /// Internal is 0, External is 1 and Disconnected is 2, so an unassigned value reads as
        /// Internal.
        /// </summary>
        Internal, External, Disconnected
    }
}
