/*
 * Main window, which also runs the exit sequence: closing it shows a waiting window, and a
 * thread-pool task then publishes the closing event, waits a fixed three seconds and shuts the
 * application down.
 */
using log4net;
using MahApps.Metro.Controls;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.ViewModels;
using Prism.Events;
using Prism.Mvvm;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace NavigationDiagnostics.Views
{
    /// <summary>
    /// Interaction logic for NavigationDiagnosticsAppShell.xaml
    /// </summary>
    public partial class NavigationDiagnosticsAppShell : MetroWindow
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IEventAggregator _eventAggregator;

        public NavigationDiagnosticsAppShell(IUnityContainer container)
        {
            InitializeComponent();

            // A new GpsViewModel, separate from the one GpsView binds to.
            DataContext = container.Resolve<GpsViewModel>();
            _eventAggregator = container.Resolve<IEventAggregator>();
        }

        private void NavigationDiagnosticsAppShell_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ApplicationClosingWindow closingWindow = new ApplicationClosingWindow();
            closingWindow.Show();

            // Runs off the UI thread so the waiting window can render while the task sleeps.
            ThreadPool.QueueUserWorkItem(new WaitCallback(QuitTask), null);
        }

        private void QuitTask(object state)
        {
            LOGGER.Info("Signaling all modules to shutdown...");
            // Subscribers using Prism's default publisher-thread option run here, on the pool
            // thread.
            _eventAggregator.GetEvent<ApplicationClosingEvent>().Publish(true);

            Thread.Sleep(3000); // Wait 3 seconds to let the eventing kick in
            LOGGER.Info("Ready to close");

            // Application shutdown is marshalled back to the UI thread through the window's
            // dispatcher.
            this.Dispatcher.Invoke(() =>
                {
                    Application.Current.Shutdown(0);
                });
        }
    }
}
