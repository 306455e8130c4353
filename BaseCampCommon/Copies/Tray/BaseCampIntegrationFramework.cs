/*
 * Shared constants for the integration framework: directory and framework names, command and mode
 * strings, and two status enums. IntegrationResults is a plain list of Guid and Results pairs, so
 * the same Guid can appear more than once.
 */
using System;
using System.Collections.Generic;

namespace BaseCampCommon
{
  public class BaseCampIntegrationFramework
  {
    public const string INTEGRATION_DIRECTORY = "Integration";
    public const string INTEGRATION_FRAMEWORK = "BaseCampIntegrationFramework";

    public const string COMMAND_RUN = "Run";
    public const string COMMAND_CONFIGURE = "Configure";

    public const string MODE_MANUAL = "Manual";

    /// <summary>
    /// Every member has an explicit value, so the numbers stay the same if members are reordered.
    /// </summary>
    public enum IntegrationTaskReturnCode
    {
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

    public enum Results
    {
      Success = 0,
      Error = 1,
      Warning = 2,
      Nothing = 3
    }
  }

  public class IntegrationResults : List<KeyValuePair<Guid, BaseCampIntegrationFramework.Results>>
  {
  }
}
