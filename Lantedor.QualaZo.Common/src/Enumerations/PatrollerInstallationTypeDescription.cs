using System;
using System.Linq;

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Description and validity of the installation flags, for the startup log and check.
    /// </summary>
    public static class PatrollerInstallationTypeDescription
    {
        /// <summary>
        /// All the flags the enumeration defines.
        /// </summary>
        private static readonly PatrollerInstallationType s_allFlags = Enum.GetValues(typeof(PatrollerInstallationType))
            .Cast<PatrollerInstallationType>()
            .Aggregate(PatrollerInstallationType.None, (all, flag) => all | flag);

        /// <summary>
        /// A line naming the installation type and the flags it holds.
        /// </summary>
        public static string GetInstallationDescription(this PatrollerInstallationType installationType)
        {
            return $"Installation type: {installationType} ({(int)installationType})";
        }

        /// <summary>
        /// True when at least one flag is set and every set bit is a defined flag.
        /// </summary>
        public static bool IsValid(this PatrollerInstallationType installationType)
        {
            return installationType != PatrollerInstallationType.None && (installationType & ~s_allFlags) == PatrollerInstallationType.None;
        }
    }
}
