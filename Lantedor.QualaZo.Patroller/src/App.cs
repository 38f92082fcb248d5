/*
 * Sets up and runs the touch-oriented WPF application. Main configures log4net and runs App.
 * Initialize sets up theming, logs an environment banner and checks the installation type,
 * shutting down with exit code 1 if it is invalid. Otherwise it runs the base initialization, then
 * registers implicit styles that give text and numeric controls a virtual keyboard layout. The
 * remaining overrides hand the base WorkspaceApplication its workspace, command-line argument
 * object, application and splash data, and theme. On an unhandled AppDomain exception it deletes
 * old dump files and marks the workspace's Patroller as not ready. On exit it disposes the
 * workspace and config watcher, then logs a memory-profiler report.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Application;
using Lantedor.QualaZo.Resource.Images;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.Resource.Strings.Configuration;
using Lantedor.Configuration;
using Lantedor.Configuration.Settings.Sections;
using Lantedor.Diagnostics;
using Lantedor.Themes;
using Lantedor.Utils;
using Lantedor.Windows.Controls;
using Lantedor.Windows.Controls.Themes;
using Lantedor.Windows.Data.Application;
using Lantedor.Windows.Data.CommandLine;
using Lantedor.Windows.Data.Diagnostics;
using Lantedor.Workspace;

namespace Lantedor.QualaZo.Patroller
{
    /// <summary>
    /// The two fields are set only by CreateCommandLineArguments and Initialize, so both stay null
    /// until those have run.
    /// </summary>
    public class App : WorkspaceApplication
    {
        #region Fields

        private PatrollerDefaultCommandLineArguments m_parameters;
        private DiagnosticsConfigWatcher m_diagnosticFileWatcher;

        #endregion

        #region Properties

        public static new App Current
        {
            get
            {
                // Hides the base Current with a typed version. The cast throws
                // InvalidCastException if the running WPF Application is another type, and gives
                // null when there is no application.
                return ((App)(global::System.Windows.Application.Current));
            }
        }

        /// <summary>
        /// Gets the command line parameters exposed by this application.
        /// </summary>
        /// <remarks>
        /// This property will return the default command line or the custom command line after the ParseCommandLineParameters method has been executed.
        /// </remarks>
        public PatrollerDefaultCommandLineArguments CommandLineArguments
        {
            // Null until CreateCommandLineArguments has run, since that is the only place the
            // field is assigned.
            get { return m_parameters; }
        }

        protected override ApplicationData ApplicationData
        {
            get
            {
                // Each read builds a new instance, so callers never share one
                // PatrollerApplicationData; SplashScreenData below behaves the same way.
                return new PatrollerApplicationData();
            }
        }

        protected override Theme ApplicationTheme
        {
            get
            {
                // The theme is fixed and does not depend on configuration.
                return AppearanceManager.PianoGlass;
            }
        }

        protected override FlowDirection FlowDirection => LanguageHelper.CultureFlowDirection;

        static private bool IsAdministrator
        {
            get
            {
                try
                {
                    var identity = WindowsIdentity.GetCurrent();
                    var principal = new WindowsPrincipal(identity);
                    return principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
                catch (Exception)
                {
                    // Any failure to read the current Windows identity counts as not
                    // administrator, so the startup banner then reports a standard user.
                    return false;
                }
            }
        }

        protected override SplashScreenData SplashScreenData
        {
            get
            {
                return new PatrollerSplashScreenData();
            }
        }

        #endregion

        #region Methods

        #region Base class overrides

        /// <summary>
        /// Dump cleanup and the watchdog signal both run before the base handler, and each sits in
        /// its own try so a failure in one never blocks the other or the base call.
        /// </summary>
        protected override void OnAppDomainUnhandledException(UnhandledExceptionEventArgs e)
        {
            // Cleaning dump folder
            try
            {
                // A missing section or an IO error anywhere in the search lands in the outer catch
                // and is posted as a warning, never rethrown.
                var dumpDirectorySettings = GlobalConfigurationManager.GetConfigurationSection<ErrorHandlingSection>("GeneralSettings");
                string dumpDir = dumpDirectorySettings.Location;

                if (Directory.Exists(dumpDir))
                {
                    // folder Exists, deleting dmp files recursively
                    if (dumpDirectorySettings.CompressDump)
                    {
                        // Compressed dumps are matched only at the top level by process name, e.g.
                        // a process named Patroller matches Patroller.1.zip but not Other.1.zip or
                        // zips in subfolders.
                        var dumpFiles = Directory.GetFiles(dumpDir, string.Format("{0}.*.zip", Process.GetCurrentProcess().ProcessName), SearchOption.TopDirectoryOnly);

                        foreach (string file in dumpFiles)
                        {
                            // Deleting inside a per-file try lets one locked file be skipped while
                            // the rest are still removed.
                            try
                            {
                                File.Delete(file);
                            }
                            catch (Exception ex)
                            {
                                MessageManager.This.PostWarning("Patroller", string.Format("Problem while doing dump cleanup of file {0}: " + ex.Message, file));
                            }
                        }
                    }
                    else
                    {
                        // Raw dumps are searched in every subfolder; for each one, its containing
                        // folder is emptied of its top-level files and then removed.
                        var dumpFiles = Directory.GetFiles(dumpDir, "*.dmp", SearchOption.AllDirectories);

                        foreach (string file in dumpFiles)
                        {
                            try
                            {
                                File.Delete(file);
                                foreach (var fileInfo in Directory.GetParent(file).GetFiles("*.*"))
                                {
                                    fileInfo.Delete();
                                }                                
                                // DirectoryInfo.Delete without the recursive flag fails if the
                                // folder still holds subfolders; that failure is caught just below
                                // and posted as a warning for this file.
                                Directory.GetParent(file).Delete();
                            }
                            catch (Exception ex)
                            {
                                MessageManager.This.PostWarning("Patroller", string.Format("Problem while doing dump cleanup of file {0}: " + ex.Message, file));
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning("Patroller", "Unable to clear the Dump file: " + ex.Message);
            }

            // Wake up watchdog
            try
            {
                // ApplicationIsReadyToProcessReads=false is picked up by the Watchdog.
                Workspace workspace = Workspace as Workspace;
                // If Workspace is not the Workspace type, the as-cast gives null and the resulting
                // exception is swallowed by the catch below.
                workspace.Patroller.ApplicationIsReadyToProcessReads = false;
            }
            catch (Exception)
            {               
                // Can't assume that the WPF dispatcher is still running, so don't do 
                // anything here.
            }
            base.OnAppDomainUnhandledException(e);
        }

        /// <summary>
        /// Cleanup is wrapped so base.OnExit and the final log entries still run when disposing the
        /// workspace or the watcher throws.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                if (Workspace != null)
                {
                    MessageManager.This.PostDebugInfo("Patroller", "Disposing Workspace");
                    Workspace.Dispose();
                }

                // The watcher exists only when Initialize found an entry assembly, hence the null
                // check.
                if (m_diagnosticFileWatcher != null)
                {
                    m_diagnosticFileWatcher.Dispose();
                }
            }
            finally
            {
                // The memory report is built after base.OnExit, so it counts what is still alive
                // once the base exit work has finished.
                base.OnExit(e);

                // Dump memory profiler report.
                var reportBuilder = new StringBuilder();
                reportBuilder.AppendLine("--------------------------------------------------------------------------------------------------------");
                reportBuilder.AppendLine("MemoryProfiler report. Any positive count may indicate a memory leak (non yet garbage-collected objects).");
                reportBuilder.AppendLine("");
                foreach (var item in Lantedor.Diagnostics.MemoryProfiler.Profiles)
                {
                    // Each profile gives one line with Count first and TotalCount second, e.g. "
                    // 3 of 10 instance(s) of 'Ns.Type'".
                    reportBuilder.AppendLine("   " + item.Count + " of " + item.TotalCount + " instance(s) of '" + item.Type.GetFriendlyTypeFullName() + "'");
                }
                reportBuilder.AppendLine("");
                reportBuilder.AppendLine("--------------------------------------------------------------------------------------------------------");
                MessageManager.This.PostDebugInfo("Patroller", reportBuilder.ToString());

                MessageManager.This.PostInfo("Patroller", "[Patroller ended]");
            }
        }

        /// <summary>
        /// Theming and the thread name are set before the first log entry. The installation check
        /// must pass before base.Initialize runs, and the keyboard styles and cultures are applied
        /// only after it.
        /// </summary>
        public override void Initialize()
        {
            // early initialization
            AppearanceManager.Initialize(null);
            AppearanceManager.IsTouch = true;
            LantedorWindowsControlThemes.Initialize();

            // A thread's Name can be set only once, so it is assigned only when still unnamed.
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = "Main";

            MessageManager.This.PostInfo("Patroller", "[Patroller starting]");

            var mainAssembly = Assembly.GetEntryAssembly();

            if (mainAssembly != null)
            {
                var productVersion = new Version(FileVersionInfo.GetVersionInfo(mainAssembly.Location).FileVersion);

                // Argument positions matter here: {9} is the process bitness and {10} the OS
                // bitness, placed after the working directory at {8}.
                MessageManager.This.PostInfo("Patroller", string.Format("----------------------------------------------------------------\n" +
                                                                        "   ID: {0}\n" +
                                                                        "   Path: {1}\n" +
                                                                        "   File Version: {2}\n" +
                                                                        "   .NET Runtime: {3} ({9}-bit)\n" +
                                                                        "   OS: {4} ({10}-bit)\n" +
                                                                        "   Host: {5}\n" +
                                                                        "   User: {6} ({7})\n" +
                                                                        "   CWD: {8}\n" +
                                                                        "----------------------------------------------------------------",
                                                                        mainAssembly.FullName,
                                                                        mainAssembly.Location,
                                                                        productVersion,
                                                                        mainAssembly.ImageRuntimeVersion,
                                                                        Environment.OSVersion.VersionString,
                                                                        Environment.MachineName,
                                                                        // Dirty hack here because Environment.UserName shows SYSTEM when this application is run as a system service under the Local System account
                                                                        (Environment.UserDomainName + @"\" + Environment.UserName),
                                                                        (IsAdministrator ? "admin user" : "standard user"),
                                                                        Environment.CurrentDirectory,
                                                                        Environment.Is64BitProcess ? 64 : 32,
                                                                        Environment.Is64BitOperatingSystem ? 64 : 32));

                // Watches the entry assembly's config file, e.g. Patroller.exe becomes
                // Patroller.exe.config; without an entry assembly no watcher is created.
                m_diagnosticFileWatcher = new DiagnosticsConfigWatcher(mainAssembly.Location + ".config");
            }

            // If Local were null, the null-conditional yields null and the entry reads just
            // "TimeZone: ".
            MessageManager.This.PostInfo("Patroller", "TimeZone: " + TimeZoneInfo.Local?.ToString());

            //  Log patroller installation type to help diagnose installation type mismatch.
            var installationDescription = SettingsManager.InstallationType.GetInstallationDescription();
            MessageManager.This.PostInfo("Patroller", installationDescription);

            // Initialize language ressources (VGDP-3244)
            LanguageHelper.Initialize();

            // Check installation type validity before loading.
            if (!SettingsManager.InstallationType.IsValid())
            {
                MessageManager.This.PostError("Patroller", $"The Patroller installation type ('{SettingsManager.InstallationType}') is invalid. Application will terminate.");

                //  Application is installed with v1 but it was not supposed as it is installed on v2 or 3 hardware type.
                if (MessageManager.UserInteractiveMode)
                {
                    EmoMessageBox.SetCurrentCulture(LanguageHelper.CurrentCulture);
                    var message = Language.STE_PREREQUISITESCHECK_CHECK_SETTINGS_ERROR;
                    EmoMessageBox.Show(Language.STE_TITLE_MISSING_PREREQUISITES, message, Language.STE_LABEL_EXIT);
                }

                // Exit code 1 marks the failure, and the return keeps base.Initialize and the
                // style setup from running for an invalid installation.
                Shutdown(1);
                return;
            }

            // Assigned before base.Initialize so the loading text is already set when base
            // initialization starts.
            m_loadingStatusText = Language.STE_LABEL_LOADING_ELLIPSIS;
            base.Initialize();

            // For UI configuration only.
            if (ConfigurationBase.GetCurrentConfiguration() is UiConfigurationBase uiConfiguration)
            {
                // Disable hardware acceleration if requested.
                if (uiConfiguration.Presentation.DisableHardwareAcceleration)
                {
                    // ProcessRenderMode applies to every window in the process, not to a single
                    // one.
                    RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
                }
            }

            // Each control type gets an implicit style carrying its virtual keyboard layout:
            // SliderTextbox gets the numeric one and the others get the text one.
            InitializeStyle(typeof(TextBox), VirtualKeyboardHelper.SupportedKeyboardTypes.Text);
            // EditableTextBlock also records "Text" as its ControlBehavior value property, via the
            // three-argument overload.
            InitializeStyle(typeof(EditableTextBlock), VirtualKeyboardHelper.SupportedKeyboardTypes.Text, "Text");
            InitializeStyle(typeof(SliderTextbox), VirtualKeyboardHelper.SupportedKeyboardTypes.Numeric);
            InitializeStyle(typeof(InfoTextBox), VirtualKeyboardHelper.SupportedKeyboardTypes.Text);
            InitializeStyle(typeof(PasswordBox), VirtualKeyboardHelper.SupportedKeyboardTypes.Text);

            // Both cultures are applied last, after LanguageHelper.Initialize has run.
            VirtualKeyboard.CurrentCulture = LanguageHelper.CurrentCulture;
            EmoMessageBox.SetCurrentCulture(LanguageHelper.CurrentCulture);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.17.0")]
        [global::System.STAThreadAttribute()]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void Main()
        {
            // Configure logging (the <log4net> section of the program's .config)
            log4net.Config.XmlConfigurator.Configure();
            // log4net is configured before the App is constructed, so it is ready before any
            // application code runs.
            var app = new App();
            app.Run();
        }

        protected override DefaultCommandLineArguments CreateCommandLineArguments()
        {
            // The reference is kept so that CommandLineArguments returns the same object that is
            // handed back to the base.
            m_parameters = new PatrollerDefaultCommandLineArguments();
            return m_parameters;
        }

        protected override IWorkspace CreateWorkspace()
        {
            return new Workspace();
        }

        protected override void ParseCommandLineParameters()
        {
            // Base parsing runs first so Parameters.Language is filled in before it is read.
            base.ParseCommandLineParameters();

            // Override language if possible, default to file settings otherwise.
            var language = Parameters.Language;
            if (!string.IsNullOrEmpty(language))
            {
                try
                {
                    // A valid name such as "fr-CA" overrides the language. An unrecognized one
                    // throws CultureNotFoundException, which is traced and leaves the language
                    // from the settings files in place.
                    var culture = new System.Globalization.CultureInfo(language);
                    LanguageHelper.OverrideLanguage(culture);
                }
                catch (System.Globalization.CultureNotFoundException ex)
                {
                    ApplicationDiagnostic.Trace("Unable to override application's language", ex);
                }
            }
        }

        #endregion

        /// <summary>
        /// Derives a style from whatever style TryFindResource finds for the type, which may be
        /// null and then gives a style with no base. It adds the keyboard type as a string and
        /// stores the result under the type key, making it the implicit style for that control
        /// type.
        /// </summary>
        private void InitializeStyle(Type type, VirtualKeyboardHelper.SupportedKeyboardTypes supportedKeyboardType)
        {
            // Add specific resources to the application
            Style baseStyle = (Style)TryFindResource(type);
            Style style = new Style(type, baseStyle);
            Setter keyboardTypeSetter = new Setter(VirtualKeyboard.KeyboardTypeProperty, supportedKeyboardType.ToString());
            style.Setters.Add(keyboardTypeSetter);
            Resources.Add(type, style);
        }

        /// <summary>
        /// Works like the other overload, plus a second setter that names the control's value
        /// property for ControlBehavior.
        /// </summary>
        private void InitializeStyle(Type type, VirtualKeyboardHelper.SupportedKeyboardTypes supportedKeyboardType, string valueProperty)
        {
            // Add specific resources to the application
            Style baseStyle = (Style)TryFindResource(type);
            Style style = new Style(type, baseStyle);
            Setter keyboardTypeSetter = new Setter(VirtualKeyboard.KeyboardTypeProperty, supportedKeyboardType.ToString());
            Setter valueProprtySetter = new Setter(ControlBehavior.ValuePropertyProperty, valueProperty);
            style.Setters.Add(keyboardTypeSetter);
            style.Setters.Add(valueProprtySetter);
            Resources.Add(type, style);
        }
        #endregion
    }
}
