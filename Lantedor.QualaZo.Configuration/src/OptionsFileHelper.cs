using System;
using System.IO;
using System.Xml;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;

namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// Reads the options file beside the application: its installation type (key "Options", the
    /// names of the PatrollerInstallationType flags) and its application Guid.
    /// </summary>
    public static class OptionsFileHelper
    {
        /// <summary>Name of the options file.</summary>
        public const string OptionsFileName = "Options.config";

        /// <summary>Installation type used when the options file does not give one.</summary>
        public const PatrollerInstallationType DefaultInstallationType = PatrollerInstallationType.LawEnforcement;

        private const string OptionsKey = "Options";
        private const string ApplicationGuidKey = "ApplicationGuid";

        /// <summary>Path of the options file of this application.</summary>
        public static string OptionsFilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, OptionsFileName);

        /// <summary>
        /// Reads the application Guid and the installation type. Never throws: what cannot be read
        /// gives Guid.Empty and the default installation type. With createMissingGuid, an
        /// application without a Guid gets a new one, written back to the file.
        /// </summary>
        public static void LoadOptionsFile(out Guid applicationGuid, out PatrollerInstallationType installationType, bool createMissingGuid)
        {
            applicationGuid = Guid.Empty;
            installationType = DefaultInstallationType;
            try
            {
                var doc = new XmlDocument();
                if (File.Exists(OptionsFilePath))
                {
                    doc.Load(OptionsFilePath);
                }
                else
                {
                    doc.AppendChild(doc.CreateElement("configuration")).AppendChild(doc.CreateElement("appSettings"));
                }

                var options = GetValue(doc, OptionsKey);
                if (!string.IsNullOrEmpty(options))
                {
                    installationType = (PatrollerInstallationType)Enum.Parse(typeof(PatrollerInstallationType), options, true);
                }

                if (Guid.TryParse(GetValue(doc, ApplicationGuidKey), out var guid))
                {
                    applicationGuid = guid;
                }
                else if (createMissingGuid)
                {
                    applicationGuid = Guid.NewGuid();
                    SetValue(doc, ApplicationGuidKey, applicationGuid.ToString());
                    doc.SaveAtomically(OptionsFilePath, ".new.tmp");
                }
            }
            catch (Exception)
            {
                // Runs inside the settings' static constructor: a bad file keeps the defaults.
            }
        }

        private static string GetValue(XmlDocument doc, string key)
        {
            return (doc.SelectSingleNode("//appSettings/add[@key='" + key + "']") as XmlElement)?.GetAttribute("value");
        }

        private static void SetValue(XmlDocument doc, string key, string value)
        {
            var element = doc.SelectSingleNode("//appSettings/add[@key='" + key + "']") as XmlElement;
            if (element == null)
            {
                element = doc.CreateElement("add");
                element.SetAttribute("key", key);
                doc.SelectSingleNode("//appSettings").AppendChild(element);
            }
            element.SetAttribute("value", value);
        }
    }
}
