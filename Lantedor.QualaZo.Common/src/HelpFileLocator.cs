using System.IO;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Provides functions to locate the help files.
    /// </summary>
    public static class HelpFileLocator
    {
        /// <summary>
        /// Gets the help file name for the given patroller mode.
        /// </summary>
        /// <param name="patrollerInstallationType"> The patroller mode.</param>
        /// <returns> The full name of the help file if it exists; otherwise <see langword="null"/>.</returns>
        public static HelpFileInfo GetHelpFileName(PatrollerInstallationType patrollerInstallationType)
        {
            // Picks the base file name from the mode flags, then resolves which localized copy
            // exists on disk.
            string patrollerHelpFile = GetBaseHelpName(patrollerInstallationType);

            return GetExistingHelpFile(patrollerHelpFile);
        }

        /// <summary>
        /// Gets the help file name for the patroller configurator.
        /// </summary>
        /// <returns> The full name of the help file if it exists; otherwise <see langword="null"/>.</returns>
        public static HelpFileInfo GetPatrollerConfiguratorHelpFileName()
        {
            // The configurator guide uses the same culture fallback as the patrol modes.
            return GetExistingHelpFile("Patroller Administrator Guide.chm");
        }

        private static string GetBaseHelpName(PatrollerInstallationType patrollerInstallationType)
        {
            string helpFileName;

            // Order of checks sets priority when several flags are combined; city parking wins
            // over every other mode, and either of its two variants is enough.
            if (patrollerInstallationType.HasAtLeastOneFlag(PatrollerInstallationType.CityParkingEnforcement | PatrollerInstallationType.CityParkingEnforcementWithWheelImaging))
            {
                helpFileName = "QualaZo Patroller City Parking Enforcement User Guide.chm";
            }
			else if (patrollerInstallationType.HasFlag(PatrollerInstallationType.ParkingEnforcementEssential))
			{
				helpFileName = "QualaZo Patroller Parking Enforcement Essential User Guide.chm";
			}
			else if (patrollerInstallationType.HasFlag(PatrollerInstallationType.UniversityParkingEnforcement))
            {
                helpFileName = "QualaZo Patroller University Parking Enforcement User Guide.chm";
            }
            else if (patrollerInstallationType.HasFlag(PatrollerInstallationType.MobileLicensePlateInventory))
            {
                helpFileName = "QualaZo Patroller MLPI User Guide.chm";
            }
            else if (patrollerInstallationType.HasFlag(PatrollerInstallationType.Standalone))
            {
                helpFileName = "QualaZo Patroller Standalone User Guide.chm";
            }
            else if (patrollerInstallationType.IsCurbSenseMode())
            {
                helpFileName = "QualaZo Patroller CurbSense User Guide.chm";
            }
            else //law enforcement is default
            {
                // Reached for any value with none of the flags above, including no flags at all.
                helpFileName = "QualaZo Patroller Law Enforcement User Guide.chm";
            }

            return helpFileName;
        }

        /// <summary>
        /// Search order is full culture (fr-FR), then neutral language (fr), then the default
        /// language, then the unprefixed file; the first file found wins.
        /// </summary>
        private static HelpFileInfo GetExistingHelpFile(string helpFileName)
        {
            //Check the localized path. For example: "Documentation\\fr-FR.QualaZo Patroller Law Enforcement User Guide.chm"
            string localizedFilePath =
                string.Format("{0}\\{1}.{2}", "Documentation", LanguageHelper.CurrentCulture.Name, helpFileName);
            // Resolved against the application base directory, not the current working directory,
            // so the result does not depend on where the process was started.
            string fullLocalizedFilePath = Path.Combine(
                System.AppDomain.CurrentDomain.BaseDirectory,
                localizedFilePath);

            if (File.Exists(fullLocalizedFilePath))
            {
                return new HelpFileInfo
                {
                    HelpFileName = fullLocalizedFilePath,
                    CultureEnglishName = LanguageHelper.CurrentCulture.EnglishName,
                    CultureISOCode = LanguageHelper.CurrentCulture.Name.ToUpper()
                };
            }

            //Check the neutral culture path. For example: "Documentation\\fr.QualaZo Patroller Law Enforcement User Guide.chm"
            localizedFilePath =
                string.Format("{0}\\{1}.{2}", "Documentation", LanguageHelper.CurrentCulture.TwoLetterISOLanguageName, helpFileName);
            fullLocalizedFilePath = Path.Combine(
                System.AppDomain.CurrentDomain.BaseDirectory,
                localizedFilePath);

            // A neutral-culture match still reports the full culture name as its ISO code, for
            // example "FR-FR" for a file found as "fr.".
            if (File.Exists(fullLocalizedFilePath))
            {
                return new HelpFileInfo
                {
                    HelpFileName = fullLocalizedFilePath,
                    CultureEnglishName = LanguageHelper.CurrentCulture.EnglishName,
                    CultureISOCode = LanguageHelper.CurrentCulture.Name.ToUpper()
                };
            }

            //Check the default ( English ) culture path. For example: "Documentation\\en.QualaZo Patroller Law Enforcement User Guide.chm"
            localizedFilePath =
                string.Format("{0}\\{1}.{2}", "Documentation", LanguageHelper.DefaultCultureTwoLetterISOLanguageName, helpFileName);
            fullLocalizedFilePath = Path.Combine(
                System.AppDomain.CurrentDomain.BaseDirectory,
                localizedFilePath);

            // Only this branch reports the default culture, since the file found is not in the
            // user's language.
            if (File.Exists(fullLocalizedFilePath))
            {
                return new HelpFileInfo
                {
                    HelpFileName = fullLocalizedFilePath,
                    CultureEnglishName = LanguageHelper.DefaultCultureEnglishName,
                    CultureISOCode = LanguageHelper.DefaultCultureTwoLetterISOLanguageName.ToUpper()
                };
            }

            //Check the culture invariant path
            string globalPath =
                string.Format("{0}\\{1}", "Documentation", helpFileName);
            string fullGlobalPath = Path.Combine(
                System.AppDomain.CurrentDomain.BaseDirectory,
                globalPath);

            // An unprefixed file has no known language, so both culture fields are null.
            if (File.Exists(fullGlobalPath))
            {
                return new HelpFileInfo
                {
                    HelpFileName = fullGlobalPath,
                    CultureEnglishName = null,
                    CultureISOCode = null
                };
            }

            //no existing help file was found
            return default(HelpFileInfo);
        }
    }
}
