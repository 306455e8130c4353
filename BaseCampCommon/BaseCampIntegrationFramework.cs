using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;

#pragma warning disable 0612

namespace BaseCampCommon
{
    /// <summary>
    /// Holds needed framework constants.
    /// </summary>
    public class BaseCampIntegrationFramework
    {
        /// <summary>
        /// Name of the directory used for integration.
        /// </summary>
        public const string INTEGRATION_DIRECTORY = "Integration";

        /// <summary>
        /// Name of the integration framework.
        /// </summary>
        public const string INTEGRATION_FRAMEWORK = "BaseCampIntegrationFramework";

        /// <summary>
        /// Param used to run the integration.
        /// </summary>
        public const string COMMAND_RUN = "Run";

        /// <summary>
        /// Param used to configure the integration.
        /// </summary>
        public const string COMMAND_CONFIGURE = "Configure";

        /// <summary>
        /// Mode used to indicate that this is a manual running.
        /// </summary>
        public const string MODE_MANUAL = "Manual";

        /// <summary>
        /// Return codes from the task.
        /// </summary>
        public enum IntegrationTaskReturnCode : int
        {
            /// <summary>
            /// These values are the integration task's exit codes; callers compare the numbers, so
            /// existing values must not be renumbered.
            /// </summary>
            Success = 0,
            LaunchParamError = 1,
            UnhandledException = 2,
            NotLicensed = 3,
            ClientRecordNotFound = 4,
            OnDemandIntegrationNotEnabled = 5,
            InvalidUserInformation = 6,
            IntegrationNotReadyToIntegrate = 7,
            IntegrationError = 8,
            IntegrationWarning = 9,
            IntegrationNothing = 10
        }

        /// <summary>
        /// Possible results from an integration
        /// </summary>
        public enum Results : int
        {
            /// <summary>
            /// The numeric value is written to the log by LogFile.Write, so changing a number
            /// changes the meaning of old log lines.
            /// </summary>
            Success = 0,
            Error = 1,
            Warning = 2,
            Nothing = 3
        }
    }

    /// <summary>
    /// List of the integration results for tracking
    /// </summary>
    public class IntegrationResults : List<KeyValuePair<Guid, BaseCampIntegrationFramework.Results>>
    {
    }
}
