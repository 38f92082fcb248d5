/*
 * Keeps this Patroller's identity and configuration: an application GUID and installation type
 * read from the options file, a client-side Settings object, and the server-side system
 * configuration kept as an XML file beside the application. Initializing loads the settings
 * assemblies and then the identity, because grooming the XML needs ApplicationGuid. It then loads
 * that XML, grooms it, writes it back and publishes it. Downloads from the server pass through the
 * same grooming and are compared with the current copy. A download is saved, published and flagged
 * as dirty only when it differs.
 */
namespace Lantedor.QualaZo.Patroller.Core
{
    using System;
    using System.IO;
    using System.Linq;

    using Lantedor.QualaZo.Common.Communication;
    using Lantedor.QualaZo.Common.Configuration;
    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Common.Enumerations;
    using Lantedor.QualaZo.Common.Infrastructure.Attributes;
    using Lantedor.QualaZo.Common.Infrastructure.Implementations;
    using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
    using Lantedor.QualaZo.Common.Xml;
    using Lantedor.QualaZo.Configuration;
    using Lantedor.QualaZo.Patroller.Core.Configuration;
    using Lantedor.IO;

    /// <summary>
    /// Class to manage QualaZo Patroller configuration files.
    /// Clients should NOT use this class, and should rather use the Settings mechanism.
    /// </summary>
    [KnownService(typeof(IConfigurationService))]
    [Initializing(InitializeOrder.First - 1)]
    public sealed class ConfigurationService : Service, IConfigurationService
    {
        #region Constants

        /// <summary>
        /// Resolved against the application base directory by PatrollerSettingsFilePath, not
        /// against the working directory.
        /// </summary>
        private const string PatrollerSettingsFileName = "PatrollerSettings.xml";

        #endregion

        #region Properties

        /// <summary>
        /// Gets the path to the patroller settings file.
        /// </summary>
        private static string PatrollerSettingsFilePath
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PatrollerSettingsFileName);
            }
        }

        #endregion

        #region Interface IConfigurationService

        /// <inheritdoc/>
        public Guid ApplicationGuid { get; private set; }

        /// <inheritdoc/>
        public DateTime ClientSideLastWrite
        {
            get
            {
                // The client-side configuration file is looked up next to the application
                // binaries.
                string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lantedor.QualaZo.Configuration.config");
                if (!File.Exists(filePath))
                {
                    // A missing file reports DateTime.MinValue, so it compares as older than any
                    // real write time.
                    return DateTime.MinValue;
                }

                // UTC keeps comparisons independent of the local time zone and daylight-saving
                // shifts.
                return File.GetLastWriteTimeUtc(filePath);
            }
        }

        /// <inheritdoc/>
        public Settings ClientSideSettings { get; private set; }

        /// <inheritdoc/>
        public PatrollerInstallationType InstallationType { get; private set; }

        /// <inheritdoc/>
        public SystemConfigurationXml ServerSideSettings { get; private set; }

        /// <inheritdoc/>
        public void OnPatrollerSettingsReceivedFromServer(SystemConfigurationXml newPatrollerSettings)
        {
            // Grooming first makes the incoming XML comparable with the stored copy, which was
            // groomed the same way at startup; otherwise other Patrollers' sections would make
            // every download look different.
            GroomPatrollerSettings(newPatrollerSettings, ApplicationGuid);

            // Compares the serialized forms with XmlCompare.AreEquivalent, not object references.
            bool customConfig = !Lantedor.QualaZo.Common.Xml.XmlCompare.AreEquivalent(newPatrollerSettings.Serialize(), this.ServerSideSettings.Serialize());
            if (customConfig)
            {
                MessageManager.This.PostInfo(GetType().Name, "Received DIFFERENT System Configuration Settings from the server.");

                // Persisted before the in-memory copy is replaced, so disk and ServerSideSettings
                // match once this branch completes.
                SavePatrollerSettings(newPatrollerSettings);

                this.ServerSideSettings = newPatrollerSettings;

                IStatusService statusService = QualaZo.Common.ServiceProvider.QualazoServices.Get<IStatusService>();
                // Tells the status service that the configuration has changed.
                statusService.DirtyConfiguration = true;
            }
            else
            {
                MessageManager.This.PostDebugInfo(GetType().Name, "Received IDENTICAL System Configuration Settings from the server.");
            }
        }

        #endregion

        #region Interface IPatrollerSettingsListener

        /// <inheritdoc/>
        public void HandlePatrollerSettingsDownloaded(IPatrollerSettingsProvider pProvider, PatrollerSettingsEventArgs pEventArgs)
        {
            // Forwards the downloaded XML into the same path used for direct server updates.
            OnPatrollerSettingsReceivedFromServer(pEventArgs.XmlConfiguration);
        }

        #endregion

        #region Service state management

        /// <inheritdoc/>
        public override void Initializing()
        {
            base.Initializing();

            // Forcibly initialize all setting assemblies that we care about (AV-1699: some Resharper scenarios).
            var prev = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The settings assemblies are initialized under en-US culture; the finally block
            // restores the caller's culture even if loading throws.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-us");
            try
            {
                // These three assemblies are loaded by explicit path before the whole base
                // directory is scanned.
                global::QualaZo.Common.Settings.SettingsInterop.Init(System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lantedor.QualaZo.Configuration.dll")));
                global::QualaZo.Common.Settings.SettingsInterop.Init(System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lantedor.QualaZo.Patroller.Core.dll")));
                global::QualaZo.Common.Settings.SettingsInterop.Init(System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lantedor.QualaZo.SecurityCenterProxy.dll")));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = prev;
            }
            global::QualaZo.Common.Settings.SettingsInterop.LoadAssembliesInPath(AppDomain.CurrentDomain.BaseDirectory);

            // Read only after the settings assemblies are initialized, since the value comes from
            // SettingsManager.
            MessageManager.This.LogDebugMessages = SettingsManager.SettingsLogDebugMessages;

            ClientSideSettings = new Settings();

            Guid applicationGuid;
            PatrollerInstallationType installationType;
            // The GUID read here is what GroomPatrollerSettings keys on, both below and for every
            // later server download.
            OptionsFileHelper.LoadOptionsFile(out applicationGuid, out installationType, true);
            ApplicationGuid = applicationGuid;
            InstallationType = installationType;

            SystemConfigurationXml patrollerSettings = LoadPatrollerSettings();
            if (patrollerSettings != null)
            {
                // Grooming and saving at startup leave exactly one Patroller-specific section on
                // disk; a default file created by LoadPatrollerSettings is written out here.
                GroomPatrollerSettings(patrollerSettings, ApplicationGuid);

                SavePatrollerSettings(patrollerSettings);

                this.ServerSideSettings = patrollerSettings;
            }
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public void UpdatePatrollerName(string patrollerName)
        {
            // Works from the file on disk rather than ServerSideSettings. Index 0 relies on the
            // single section that grooming left, and that section belongs to this Patroller.
            var serverConfig = LoadPatrollerSettings();
            serverConfig.PatrollerSpecificSettings[0].Name = patrollerName;
            SavePatrollerSettings(serverConfig);

            this.ServerSideSettings = serverConfig;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Remove all Patroller-specific data that are not associated to this Patroller.
        /// </summary>
        private static void GroomPatrollerSettings(SystemConfigurationXml patrollerSettings, Guid applicationGuid)
        {
            if (patrollerSettings != null)
            {
                // Keeps only the first section whose Id matches; other matches with the same Id
                // are dropped by the Clear below.
                var patrollerSpecific = patrollerSettings.PatrollerSpecificSettings.Where(specificSection => specificSection.Id == applicationGuid).FirstOrDefault();

                patrollerSettings.PatrollerSpecificSettings.Clear();
                if (patrollerSpecific != null)
                {
                    patrollerSettings.PatrollerSpecificSettings.Add(patrollerSpecific);
                }
                else
                {
                    // With no match a fresh section is created for this GUID, named from
                    // SettingsManager. Example: sections for A and B with GUID B become just [B];
                    // with GUID C they become [new C].
                    patrollerSettings.PatrollerSpecificSettings.Add(new LicensePlateManagement.Common.Xml.PatrollerSpecificSettingsXml { Id = applicationGuid, Name = SettingsManager.SettingUnitName });
                }
            }
        }

        /// <summary>
        /// Loads the Patroller's server-side settings from the local disk.
        /// </summary>
        /// <returns>The server-side settings.</returns>
        private static SystemConfigurationXml LoadPatrollerSettings()
        {
            try
            {
                SystemConfigurationXml systemConfigurationXml;
                // A missing file is not an error: defaults are used and an info message is posted.
                if (!File.Exists(PatrollerSettingsFilePath))
                {
                    MessageManager.This.PostInfo("Configuration", string.Format("Creating default {0} file.", PatrollerSettingsFileName));
                    systemConfigurationXml = new SystemConfigurationXml();
                }
                else
                {
                    systemConfigurationXml = SystemConfigurationXml.Deserialize(File.ReadAllText(PatrollerSettingsFilePath));
                    // Unreadable content falls back to defaults with a warning instead of failing
                    // startup.
                    if (systemConfigurationXml == null)
                    {
                        MessageManager.This.PostWarning(
                            "Configuration",
                            string.Format("Unable to deserialize the Patroller settings from file {0}. Using default settings instead.", PatrollerSettingsFileName));
                        systemConfigurationXml = new SystemConfigurationXml();
                    }
                }

                return systemConfigurationXml;
            }
            catch (Exception ex)
            {
                // Any other failure, such as an IO error, is wrapped in ConfigurationException
                // carrying the full path.
                throw new ConfigurationException(string.Format("Could not load server-side settings from file {0}.", PatrollerSettingsFilePath), ex);
            }
        }

        /// <summary>
        /// Writes the Patroller-specific data to the local disk.
        /// </summary>
        private static void SavePatrollerSettings(SystemConfigurationXml patrollerSettings)
        {
            const string tempExtension = ".new.tmp";
            // Serialized as UTF-8 without BOM and written through FileManager's atomic write,
            // using the .new.tmp extension for its temporary file.
            FileManager.WriteAllTextAtomically(PatrollerSettingsFilePath, patrollerSettings.Serialize(), FileManager.Utf8EncodingNoBom, tempExtension);
        }

        #endregion
    }
}
