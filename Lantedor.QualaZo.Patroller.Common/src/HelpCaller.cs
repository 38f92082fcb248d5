/*
 * Opens the compiled help file at a topic for either the configuration tool or the main
 * application. Each public entry point asks HelpFileLocator for the file name and culture code,
 * then prefixes the topic with the culture and the "PT" folder before handing it to CallHelp. Only
 * CallPatrollerHelp first resolves the installation-type placeholder in the topic. CallHelp checks
 * that the file exists and then shows the topic, or reports the problem in a message box instead
 * of throwing.
 */
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Windows.Controls;
using System;
using System.IO;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Patroller.Common
{
    public class HelpCaller
    {
        //Topic id can contains this suffix. TryAddInstallationTypeToTopic will replace it by the correct installation type.
        public const string TopicInstallationTypeSuffix = "{InstallType}";

        /// <summary>
        /// Call help for patroller config 
        /// </summary>
        public static void CallPatrollerConfigHelp(string topic)
        {
            var helpFile = HelpFileLocator.GetPatrollerConfiguratorHelpFileName();
            // A culture code "en" and a topic "Reports" give "/en/PT/Reports".
            topic = String.Format("/{0}/PT/{1}", helpFile.CultureISOCode, topic);

            CallHelp(helpFile.HelpFileName, topic);
        }

        public static void CallPatrollerHelp(PatrollerInstallationType installationType, string topic)
        {
            var helpFile = HelpFileLocator.GetHelpFileName(installationType);
            // The placeholder has to be replaced before the culture prefix is added, because the
            // prefix step only wraps the topic.
            topic = TryAddInstallationTypeToTopic(topic, installationType);
            topic = String.Format("/{0}/PT/{1}", helpFile.CultureISOCode, topic);

            CallHelp(helpFile.HelpFileName, topic);
        }

        private static void CallHelp(string helpFilePath, string topic)
        {
            // A null, empty or missing path shows a warning box and opens nothing.
            if (!string.IsNullOrEmpty(helpFilePath) && File.Exists(helpFilePath))
            {
                try
                {
                    if (!string.IsNullOrEmpty(topic))
                    {
                        Help.ShowHelp(null, helpFilePath, topic);
                    }
                    else
                    {
                        Help.ShowHelp(null, helpFilePath, HelpNavigator.TableOfContents);
                    }
                }
                catch (ArgumentException argEx)
                {
                    // Help.ShowHelp throws ArgumentException for a file it cannot load; the
                    // exception is shown to the user and not rethrown.
                    EmoMessageBox.ShowException(string.Format(Language.STE_MESSAGE_HELP_FILE_LOAD_ERROR, LanguageHelper.CurrentCulture.Name), argEx);
                }
            }
            else
            {
                string message = string.Format(Language.STE_MESSAGE_HELP_FILE_EMPTY_OR_NULL, LanguageHelper.CurrentCulture.Name);
                EmoMessageBox.Show(message, Language.STE_MESSAGE_HELP_FILE_NOT_FOUND, Language.STE_BUTTON_OK, EmoMessageBoxImage.Warning);
            }
        }

        private static string TryAddInstallationTypeToTopic(string topic, PatrollerInstallationType installationType)
        {
            // Topics without the placeholder, including null and empty ones, come back unchanged.
            if(string.IsNullOrEmpty(topic) || !topic.Contains(TopicInstallationTypeSuffix))
            {
                return topic;
            }

            // The installation type is tested as bit flags in this fixed order, and the first
            // match wins. A value with both a city bit and the university bit set gives "_City",
            // and "Reports{InstallType}" with only the university bit gives "Reports_University".
            if ((installationType & (PatrollerInstallationType.CityParkingEnforcement | PatrollerInstallationType.CityParkingEnforcementWithWheelImaging)) != 0)
            {
                topic = topic.Replace(TopicInstallationTypeSuffix, "_City");
            }
            else if ((installationType & PatrollerInstallationType.UniversityParkingEnforcement) != 0)
            {
                topic = topic.Replace(TopicInstallationTypeSuffix, "_University");
            }
            else if ((installationType & PatrollerInstallationType.MobileLicensePlateInventory) != 0)
            {
                topic = topic.Replace(TopicInstallationTypeSuffix, "_MLPI");
            }
            else if ((installationType & PatrollerInstallationType.ParkingEnforcementEssential) != 0)
            {
                topic = topic.Replace(TopicInstallationTypeSuffix, "_Light");
            }
            else if ((installationType & PatrollerInstallationType.Standalone) != 0)
            {
                topic = topic.Replace(TopicInstallationTypeSuffix, "_Standalone");
            }
            else
            {
                // Any value with none of the tested bits set, zero included, falls back to "_Law".
                topic = topic.Replace(TopicInstallationTypeSuffix, "_Law");
            }

            return topic;
        }
    }
}
