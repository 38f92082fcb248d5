using System;

namespace Lantedor.QualaZo.CurbSense.Enumerations
{
    /// <summary>
    /// Extension methods for <see cref="DeploymentEnvironment"/> enumeration type.
    /// </summary>
    public static class DeploymentEnvironmentExtension
    {
        // Various environment names in lower caps.
        private const string ProductionEnv = "prod";
        /// <summary>
        /// The text values are matched exactly and are case sensitive in Parse.
        /// </summary>
        private const string QaEnv = "qa";
        private const string DevEnv = "dev";

        /// <summary>
        /// Converts an environment into it's in lower caps text.
        /// </summary>
        public static string ToText(this DeploymentEnvironment environment)
        {
            // Any value not listed here maps to an empty string, which Parse then rejects.
            switch (environment)
            {
                case DeploymentEnvironment.Production:
                    return ProductionEnv;
                case DeploymentEnvironment.Qa:
                    return QaEnv;
                case DeploymentEnvironment.Dev:
                    return DevEnv;
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Converts a string into it's corresponding environment.
        /// </summary>
        /// <param name="str">A string.</param>
        /// <returns>The corresponding environment if found.</returns>
        public static DeploymentEnvironment Parse(string str)
        {
            // The comparison is exact and case sensitive: "QA" or a null string throws
            // ArgumentException.
            switch (str)
            {
                case ProductionEnv:
                    return DeploymentEnvironment.Production;
                case QaEnv:
                    return DeploymentEnvironment.Qa;
                case DevEnv:
                    return DeploymentEnvironment.Dev;
                default:
                    throw new ArgumentException("Invalid string value for environment: '" + str + "'", nameof(str));
            }
        }
    }
}
