/*
 * Application entry point that sets up logging from an embedded configuration, records the build's
 * file version, and then hands control to the Prism bootstrapper.
 */
using log4net;
using log4net.Config;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const string RES_LOG4NET_CONFIG_XML = "NavigationDiagnostics.Views.Resources.log4net_config.xml";

        private Bootstrapper m_bootStrapper;
        
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            
            // Logging is configured before anything else runs, so the version line and all
            // bootstrapper and module messages reach the configured appenders.
            ConfigureLog4Net();
            LogAssemblyVersion();

            m_bootStrapper = new Bootstrapper();
            m_bootStrapper.Run();
        }
        
        private void ConfigureLog4Net()
        {
            // Reads the configuration from a resource embedded in this assembly; the constant must
            // match the resource's namespace-qualified name.
            using (Stream log4netConfigXml = Assembly.GetCallingAssembly().GetManifestResourceStream(RES_LOG4NET_CONFIG_XML))
            {
                XmlConfigurator.Configure(log4netConfigXml);
            }
        }

        private void LogAssemblyVersion()
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = thisAssembly.GetName();
            // Logs the file version read from the assembly file on disk, not the assembly version.
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(thisAssembly.Location);
            LOGGER.Info(assemblyName.Name + ", FileVersionInfo=" + versionInfo.FileVersion);
        }                   
    }
}
