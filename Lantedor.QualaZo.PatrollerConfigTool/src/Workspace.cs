/*
 * Sets up the configuration tool's workspace. It registers services, sets the virtual keyboard
 * from the UI configuration, and loads options in a fixed order: settings plugins from an interop
 * list, then the base options, then the standalone overrides. It lists module plugins from a
 * modules XML file and builds single-screen monitors. An attached adapter loads custom modules
 * after the standard ones and unloads them before base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using QualaZo.Common.Settings;
using QualaZo.Common.Utilities;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Module.Options;
using Lantedor.QualaZo.PatrollerConfigTool.Monitors;
using Lantedor.QualaZo.Resource.Strings.Configuration;
using Lantedor.Reflection;
using Lantedor.Sdk.Workspace;
using Lantedor.Workspace;
using Lantedor.Workspace.Monitors;
using IWorkspace = Lantedor.Workspace.IWorkspace;

namespace Lantedor.QualaZo.PatrollerConfigTool
{
    public sealed class Workspace : Lantedor.Workspace.Workspace, IWorkspaceSdkSupport
    {
        #region Fields

        /// <summary>
        /// A relative name, so File.Exists and FileStream resolve it against the current working
        /// directory, not the executable folder.
        /// </summary>
        private const string InteropsXmlFilename = "Patroller.Interops.xml";

        private readonly PluginsProvider m_pluginsProvider = new PluginsProvider();

        /// <summary>
        /// Null until Attach is called; while it is null, custom module loading and unloading are
        /// skipped.
        /// </summary>
        private IWorkspaceAdapter m_adapter;

        #endregion

        #region Properties

        public override string ApplicationName => "PatrollerConfigTool";

        public ApplicationType ApplicationType => ApplicationType.PatrollerConfigTool;

        /// <summary>
        /// Gets a value indicating whether the application's workspace supports multiple screens.
        /// </summary>
        /// <value><c>true</c> if the application's workspace supports multiple screens; otherwise, <c>false</c>.</value>
        public override bool SupportsMultipleScreen => false;

        /// <summary>
        /// Holds the SDK-facing workspace built around this instance. The constructor sets it,
        /// though the setter stays public.
        /// </summary>
        public object Wrapper { get; set; }

        #endregion Properties

        public Workspace()
        {
            Wrapper = new Sdk.Workspace.Workspace(this);
        }
        
        #region Events

        public event EventHandler<InitializedEventArgs> PostInitialized;

        #endregion

        #region Methods

        /// <summary>
        /// Options are loaded before the base handler runs and before PostInitialized fires, so
        /// code run by either sees the loaded options.
        /// </summary>
        protected override void OnInitialized(InitializedEventArgs e)
        {
            Options.Load();
            base.OnInitialized(e);
            if (PostInitialized != null)
            {
                PostInitialized(this, e);
            }
        }

        public void Attach(IWorkspaceAdapter adapter)
        {
            m_adapter = adapter;
        }

        /// <summary>
        /// Uses no instance state: every call passes the fixed file name Patroller.Modules.xml to
        /// the shared provider.
        /// </summary>
        public override IList<Type> GetPlugins<T>()
        {
            var plugins = m_pluginsProvider.EnumeratePlugins<T>("Patroller.Modules.xml");

            return plugins;
        }

        /// <summary>
        /// Services are registered and the keyboard flag is set before base.Initialize runs.
        /// ConfigurationService is always registered; CurbSenseService is added only when the
        /// licence reports CurbSense mode.
        /// </summary>
        public override void Initialize()
        {
            var services = new List<IService>
            {
                new ConfigurationService(),
            };
            var supportedFeatures = new UserSettingsOptionsExtension();

            if (supportedFeatures.License.IsCurbSenseMode())
                services.Add(new CurbSenseService());

            QualazoServices.Initialize(services.ToArray());

            InitializeVirtualKeyboard();

            base.Initialize();
        }

        /// <summary>
        /// Local and machine data folders both resolve to the executable's directory, so per-user
        /// data is kept in the same place as machine data.
        /// </summary>
        public override string LocalApplicationDataFolder => MachineApplicationDataFolder;

        public override string MachineApplicationDataFolder
        {
            get
            {
                return Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            }
        }

        /// <summary>
        /// Custom modules are unloaded before the base cleans up the standard modules, the reverse
        /// of the load order in InitializeModules.
        /// </summary>
        protected override void CleanupModules()
        {
            if (m_adapter != null)
            {
                m_adapter.UnloadCustomModules();
            }

            base.CleanupModules();
        }

        protected override IMonitor CreateMonitor(int uniqueId, Screen screen)
        {
            var monitor = new Monitors.Monitor();
            monitor.Initialize(this, uniqueId, screen);
            return monitor;
        }

        /// <summary>
        /// Custom modules load only after the standard ones, only when an adapter is attached, and
        /// never in SafeMode.
        /// </summary>
        protected override void InitializeModules(int minProgress, int maxProgress)
        {
            base.InitializeModules(minProgress, maxProgress);

            if (m_adapter != null)
            {
                if (!SafeMode)
                {
                    m_adapter.LoadCustomModules();
                }
            }
        }

        /// <summary>
        /// Initializes the options.
        /// </summary>
        protected override void InitializeOptions()
        {
            //Initialize setting interop
            InitializeSettingsInterop();

            // Order matters: plugin assemblies are handed to SettingsInterop before the base sets
            // up options. The standalone overrides run last, so their forced values replace
            // anything just loaded.
            base.InitializeOptions();

            //Override standalone settings
            OverrideStandaloneSettings();
        }

        /// <summary>
        /// The settings file is placed under Product.MachineApplicationData rather than under
        /// MachineApplicationDataFolder.
        /// </summary>
        protected override string GetPersistenceFile()
        {
            return Path.Combine(Product.MachineApplicationData, SettingsFileName);
        }

        /// <summary>
        /// Does nothing unless the installation is standalone. Each setting is written only when it
        /// differs from the allowed value. Offload is the only case that keeps other values:
        /// Instantaneous becomes Automatic, and any other offload type stays as it is.
        /// </summary>
        private void OverrideStandaloneSettings()
        {
            if (SettingsManager.IsStandalone)
            {
                // No login
                if (SettingsManager.SettingLogin != LoginType.NoLogin)
                {
                    SettingsManager.SettingLogin = LoginType.NoLogin;
                }

                // Off WCF
                if (SettingsManager.SettingEnableWCFService)
                {
                    SettingsManager.SettingEnableWCFService = false;
                }

                // No Synchronous
                if (SettingsManager.SettingOffloadType == Common.Enumerations.OffloadType.Instantaneous)
                {
                    SettingsManager.SettingOffloadType = Common.Enumerations.OffloadType.Automatic;
                }

                // No Overtime
                if (SettingsManager.SettingUseOvertime != OvertimeType.None)
                {
                    SettingsManager.SettingUseOvertime = OvertimeType.None;
                }
            }
        }

        /// <summary>
        /// When the interop XML exists, only entries marked Enabled are initialized, in file order.
        /// Without it, every assembly in the startup folder is handed to SettingsInterop.
        /// </summary>
        private static void InitializeSettingsInterop()
        {
            if (File.Exists(InteropsXmlFilename))
            {
                IList<string> assemblyNames = new List<string>();

                try
                {
                    // Disposing the StreamReader below also closes this file stream.
                    Stream inStream = new FileStream(InteropsXmlFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                    using (var xmlStream = new StreamReader(inStream))
                    {
                        var serializer = new XmlSerializer(typeof(PluginConfiguration));
                        var plugins = (PluginConfiguration)serializer.Deserialize(xmlStream);

                        foreach (var assemblyLookup in plugins.Assemblies)
                        {
                            if (assemblyLookup.Enabled)
                            {
                                assemblyNames.Add(assemblyLookup.AssemblyName);
                            }
                        }

                        // Names are collected first and then loaded one at a time. A missing file
                        // or an image of the wrong bitness skips that entry and goes on to the
                        // next. Any other exception, such as an XML parse error, falls through to
                        // the outer catch, which stops the remaining loads without logging.
                        foreach (string assemblyName in assemblyNames)
                        {
                            try
                            {
                                SettingsInterop.Init(Assembly.LoadFrom(assemblyName));
                            }
                            catch (BadImageFormatException)
                            {
                                //Do not Init the 64 bits dll;
                                //
                                //LS allows processing plate in 64bits when using 64bits version of the LS. To be able to support
                                //Patroller with 64bits the XML file need to include the 64bits DLL configuration file. The problem is that
                                //SettingsInterop will try to load this 64Bits dll, that will fail and an exception will be logged.
                            }
                            catch (FileNotFoundException)
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                //this is for old version without Patroller.Interops.xml.
                SettingsInterop.LoadAssembliesInPath(System.Windows.Forms.Application.StartupPath);
            }
        }

        #region Virtual keyboard

        /// <summary>
        /// Method that initializes the virtual keyboard
        /// </summary>
        private void InitializeVirtualKeyboard()
        {
            // The helper is always initialized. IsKeyboardEnabled keeps its previous value when
            // the current configuration is not a UiConfigurationBase. App.Initialize reads this
            // flag to decide whether password boxes get select-all handling.
            VirtualKeyboardHelper.Initialize();

            var uiConfiguration = ConfigurationBase.GetCurrentConfiguration() as UiConfigurationBase;

            if (uiConfiguration != null)
            {
                Lantedor.Windows.Controls.VirtualKeyboard.IsKeyboardEnabled = uiConfiguration.Presentation.EnableVirtualKeyboard;
            }
        }

        #endregion

        #endregion
    }
}
