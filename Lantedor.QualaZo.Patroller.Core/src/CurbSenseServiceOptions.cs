/*
 * Reads the deployment environment from an optional process environment variable and the culture,
 * region and endpoint addresses from the current language and stored settings. The constructor
 * does all of this at once, so each instance keeps the values as they were when it was created.
 */
using System;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.CurbSense.Enumerations;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// Encapsulates all the options needed to initialize the CurbSense service.
    /// </summary>
    public class CurbSenseServiceOptions : ServiceOptions
    {
        // For a list of available environment, please check out: CurbSense.Enumerations.DeploymentEnvironment
        const string CurbSenseDeploymentEnvironment = "CURBSENSE_DEPLOYMENTENVIRONMENT";

        /// <summary>
        /// Constructor.
        /// </summary>
        public CurbSenseServiceOptions()
        {
            // The unqualified Environment here is the inherited property, which is why the
            // variable lookup below has to spell out System.Environment.
            Environment = GetEnvVarEnvironment();
            Culture = LanguageHelper.CurrentCulture.Name;
            RegionId = SettingsManager.SettingRegionId;
            StsServiceUrl = SettingsManager.SettingStsEndpoint;
            PatrollerGatewayUrl = SettingsManager.SettingPatrollerGatewayEndpoint;
        }

        /// <summary>
        /// Gets the override environment from the user's system variables (if one exists).
        /// </summary>
        /// <remarks>This is meant for internal use only.</remarks>
        private DeploymentEnvironment GetEnvVarEnvironment()
        {
            string environment = System.Environment.GetEnvironmentVariable(CurbSenseDeploymentEnvironment);
            if (environment is null)
            {
                return DeploymentEnvironment.Production;
            }

            // This overload is case-sensitive, so "production" fails and logs the warning. It also
            // accepts numeric strings, so "7" parses even if no member has that value.
            if (!Enum.TryParse(environment, out DeploymentEnvironment env))
            {
                MessageManager.This.PostWarning("CurbSense", "The environment variable \"CURBSENSE_DEPLOYMENTENVIRONMENT\" is set to an invalid value (" + environment + "). \"Production\" is assumed.");
                return DeploymentEnvironment.Production;
            }

            return env;
        }
    }
}
