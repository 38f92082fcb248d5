using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Extension;
using Lantedor.QualaZo.PatrollerConfigTool.Properties;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.Resource.Strings.Configuration;
using Lantedor.Windows.Controls;
using Lantedor.Windows.Data;
using Lantedor.Windows.Data.Application;
using Lantedor.Windows.Data.CommandLine;
using Lantedor.Windows.Data.Diagnostics;

namespace Lantedor.QualaZo.PatrollerConfigTool
{
    public class App : Lantedor.Workspace.WorkspaceApplication
    {
        #region Fields

        private PCTDefaultCommandLineArguments m_parameters;

        #endregion Fields

        static App()
        {
            ApplicationExtensions.ResolveCefSharpArchitecture();
        }

        #region Properties

        /// <summary>
        /// Gets the current instance of the application
        /// </summary>
        public static new App Current => (App)Application.Current;

        /// <summary>
        /// Gets the parameters
        /// </summary>
        public PCTDefaultCommandLineArguments CommandLineArguments => m_parameters;

        /// <summary>
        /// Retrieves the application's data.
        /// </summary>
        protected override ApplicationData ApplicationData => new PatrollerConfigToolApplicationData();

        /// <summary>
        /// Gets the application theme.
        /// </summary>
        /// <value>The application theme.</value>
        protected override Lantedor.Themes.Theme ApplicationTheme => Lantedor.Themes.AppearanceManager.PianoGlass;

        private static bool IsAdministrator
        {
            get
            {
                try
                {
                    WindowsIdentity current = WindowsIdentity.GetCurrent();
                    WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);

                    return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Retrieves the splash screen's data.
        /// </summary>
        protected override SplashScreenData SplashScreenData => new PatrollerConfigToolSplashScreenData();

        #endregion Properties

        #region Methods

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            MessageManager.This.PostInfo("PatrollerConfigTool", "----------------------------------------------------------------");
            MessageManager.This.PostInfo("PatrollerConfigTool", "[PatrollerConfigTool ended]");
        }

        public override void Initialize()
        {
            Lantedor.Themes.AppearanceManager.Initialize(null);
            Lantedor.Themes.AppearanceManager.IsTouch = true;
            Lantedor.Windows.Controls.Themes.LantedorWindowsControlThemes.Initialize();

            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = "Main";

            MessageManager.This.PostInfo("PatrollerConfigTool", "[PatrollerConfigTool starting]");

            Assembly entryAssembly = Assembly.GetEntryAssembly();

            if (entryAssembly != null)
            {
                var assemblyVersion = new Version(FileVersionInfo.GetVersionInfo(entryAssembly.Location).FileVersion);
                MessageManager.This.PostInfo("PatrollerConfigTool", $"----------------------------------------------------------------\n" +
                                                          $"   ID: {entryAssembly.FullName}\n" +
                                                          $"   Path: {entryAssembly.Location}\n" +
                                                          $"   File Version: {assemblyVersion}\n" +
                                                          $"   .NET Runtime: {entryAssembly.ImageRuntimeVersion} ({(Environment.Is64BitProcess ? 64 : 32)}-bit)\n" +
                                                          $"   OS: {Environment.OSVersion.VersionString} ({(Environment.Is64BitOperatingSystem ? 64 : 32)}-bit)\n" +
                                                          $"   Host: {Environment.MachineName}\n" +
                                                          $"   User: {Environment.UserDomainName + @"\" + Environment.UserName} ({(IsAdministrator ? "admin user" : "standard user")})\n" +
                                                          $"   CWD: {Environment.CurrentDirectory}\n" +
                                                          $"----------------------------------------------------------------");
            }

            MessageManager.This.PostInfo("PatrollerConfigTool", @"TimeZone: " + TimeZoneInfo.Local);

            var installationType = SettingsManager.InstallationType;
            var description = installationType.GetInstallationDescription();
            MessageManager.This.PostInfo("PatrollerConfigTool", description);

            LanguageHelper.Initialize();

            if (!installationType.IsValid())
            {
                MessageManager.This.PostError("PatrollerConfigTool", $"The Patroller installation type ('{SettingsManager.InstallationType}') is invalid. Application will terminate.");

                if (MessageManager.UserInteractiveMode)
                {
                    EmoMessageBox.SetCurrentCulture(LanguageHelper.CurrentCulture);

                    string message = Language.STE_PREREQUISITESCHECK_CHECK_SETTINGS_ERROR;
                    string logFileName = Path.GetFileName(Assembly.GetEntryAssembly().Location) + ".log";
                    message = message.Replace("“Patroller.exe.log”", "“" + logFileName + "”");

                    EmoMessageBox.Show(Language.STE_TITLE_MISSING_PREREQUISITES, message, Language.STE_LABEL_EXIT);
                }

                Shutdown(1);
                return;
            }

            m_loadingStatusText = Language.STE_LABEL_LOADING_ELLIPSIS;
            base.Initialize();

            var uiConfiguration = ConfigurationBase.GetCurrentConfiguration() as UiConfigurationBase;

            if (uiConfiguration != null && uiConfiguration.Presentation.DisableHardwareAcceleration)
            {
                System.Windows.Media.RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }
            
            InitializeStyle(typeof(System.Windows.Controls.TextBox), VirtualKeyboardHelper.SupportedKeyboardTypes.Text);
            InitializeStyle(typeof(EditableTextBlock), VirtualKeyboardHelper.SupportedKeyboardTypes.Text, nameof(EditableTextBlock.Text));
            InitializeStyle(typeof(SliderTextbox), VirtualKeyboardHelper.SupportedKeyboardTypes.Numeric);
            InitializeStyle(typeof(InfoTextBox), VirtualKeyboardHelper.SupportedKeyboardTypes.Text);
            InitializeStyle(typeof(System.Windows.Controls.PasswordBox), VirtualKeyboardHelper.SupportedKeyboardTypes.Text);
            VirtualKeyboard.CurrentCulture = LanguageHelper.CurrentCulture;
            EmoMessageBox.SetCurrentCulture(LanguageHelper.CurrentCulture);

            if (!VirtualKeyboard.IsKeyboardEnabled)
            {
                InitializeSelectAllForPasswordBoxFeature();
            }
        }

        protected override DefaultCommandLineArguments CreateCommandLineArguments()
        {
            m_parameters = new PCTDefaultCommandLineArguments();
            return m_parameters;
        }

        protected override Lantedor.Workspace.IWorkspace CreateWorkspace()
        {
            return new Workspace();
        }

        protected override void ParseCommandLineParameters()
        {
            base.ParseCommandLineParameters();

            var language = Parameters.Language;

            if (!string.IsNullOrEmpty(language))
            {
                try
                {
                    var cultureInfo = new System.Globalization.CultureInfo(language);
                    LanguageHelper.OverrideLanguage(cultureInfo);
                }
                catch (System.Globalization.CultureNotFoundException exception)
                {
                    ApplicationDiagnostic.Trace("Unable to override application's language", exception);
                }
            }
        }

        private void InitializeSelectAllForPasswordBoxFeature()
        {
            //Select all text in PasswordBox control when using keyboard.
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.PasswordBox), UIElement.PreviewMouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(SelectivelyIgnoreMouseButton));
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.PasswordBox), UIElement.GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText));
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.PasswordBox), System.Windows.Controls.Control.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText));
        }

        private void InitializeStyle(Type type, VirtualKeyboardHelper.SupportedKeyboardTypes supportedKeyboardType)
        {
            var originalStyle = (Style)TryFindResource(type);
            var newStyle = new Style(type, originalStyle);
            newStyle.Setters.Add(new Setter(VirtualKeyboard.KeyboardTypeProperty, supportedKeyboardType.ToString()));
            Resources.Add(type, newStyle);
        }

        private void InitializeStyle(Type type, VirtualKeyboardHelper.SupportedKeyboardTypes supportedKeyboardType, string valueProperty)
        {
            var originalStyle = (Style)TryFindResource(type);
            var newStyle = new Style(type, originalStyle);
            newStyle.Setters.Add(new Setter(VirtualKeyboard.KeyboardTypeProperty, supportedKeyboardType.ToString()));
            newStyle.Setters.Add(new Setter(Lantedor.Themes.ControlBehavior.ValuePropertyProperty, valueProperty));
            Resources.Add(type, newStyle);
        }

        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            var passwordBox = e.OriginalSource as System.Windows.Controls.PasswordBox;

            if (passwordBox != null)
            {
                passwordBox.SelectAll();
            }
        }

        private void SelectivelyIgnoreMouseButton(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DependencyObject dependencyObject = e.OriginalSource as UIElement;

            while (dependencyObject != null)
            {
                if (dependencyObject is System.Windows.Controls.PasswordBox)
                    break;

                dependencyObject = System.Windows.Media.VisualTreeHelper.GetParent(dependencyObject);
            }

            if (dependencyObject != null)
            {
                var passwordBox = (System.Windows.Controls.PasswordBox)dependencyObject;
                if (!passwordBox.IsKeyboardFocusWithin)
                {
                    passwordBox.Focus();
                    e.Handled = true;
                }
            }
        }

        [STAThread]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.17.0")]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }

        #endregion Methods
    }
}
