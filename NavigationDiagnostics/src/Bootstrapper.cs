/*
 * Sets up the Prism application on a Unity container: it registers view models and shared
 * services, lists the view modules, and builds and shows the main window. Prism's Run calls the
 * catalog and container overrides first, then creates and initializes the shell, and initializes
 * the modules last, so every module finds both the registrations and the visible shell already in
 * place.
 */
using log4net;
using Microsoft.Practices.Unity;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Models;
using NavigationDiagnostics.TelemetryLogger;
using NavigationDiagnostics.ViewModels;
using NavigationDiagnostics.Views.Modules;
using Prism.Modularity;
using Prism.Unity;
using System.Windows;

namespace NavigationDiagnostics.Views
{
    class Bootstrapper : UnityBootstrapper
    {
        protected override DependencyObject CreateShell()
        {
            // The shell is resolved through the container, so its constructor receives the
            // container it uses for its own view model and the event aggregator.
            return this.Container.Resolve<NavigationDiagnosticsAppShell>("NavigationDiagnosticsAppShell");
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();

            // Makes the shell the application's main window and shows it; the cast requires
            // CreateShell to return a Window.
            Application.Current.MainWindow = (Window)this.Shell;
            Application.Current.MainWindow.Show();
        }

        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();

            // The cast relies on the base bootstrapper having created a plain ModuleCatalog.
            ModuleCatalog moduleCatalog = (ModuleCatalog)this.ModuleCatalog;
            moduleCatalog.AddModule(typeof(NetworkInterfacesViewModule));
            moduleCatalog.AddModule(typeof(DiscoveredUnitsViewModule));
            moduleCatalog.AddModule(typeof(OdometerDiagnosticsViewModule));
            moduleCatalog.AddModule(typeof(HealthMonitorViewModule));
            moduleCatalog.AddModule(typeof(SatellitesViewModule));
            moduleCatalog.AddModule(typeof(DopViewModule));
            moduleCatalog.AddModule(typeof(CalibrateViewModule));
            moduleCatalog.AddModule(typeof(GpsViewModule));
            moduleCatalog.AddModule(typeof(ConnectedViewModule));
            moduleCatalog.AddModule(typeof(TelemetryLoggerModule));
            moduleCatalog.AddModule(typeof(SettingsViewModule));
            moduleCatalog.AddModule(typeof(StatusBarViewModule));
            moduleCatalog.AddModule(typeof(CanObd2DiagnosticsViewModule));
            moduleCatalog.AddModule(typeof(RtcmViewModule));
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();

            // Registrations without a lifetime manager are transient: each Resolve builds a new
            // view model, so the shell and GpsView, for example, each hold their own GpsViewModel.
            Container.RegisterType<NetworkInterfacesViewModel>();
            Container.RegisterType<DiscoveredUnitsViewModel>();
            Container.RegisterType<OdometerDiagnosticsViewModel>();
            Container.RegisterType<HealthMonitorViewModel>();
            Container.RegisterType<DopViewModel>();
            Container.RegisterType<SatellitesViewModel>();
            Container.RegisterType<CalibrateViewModel>();
            Container.RegisterType<GpsViewModel>();
            Container.RegisterType<ConnectedViewModel>();
            Container.RegisterType<TelemetryLoggerViewModel>();
            Container.RegisterType<SettingsViewModel>();

            // These three use one container-held instance, so every view model that takes them
            // shares the same logger, communication service and logger factory.
            Container.RegisterType<HttpTransactionLogger>(new ContainerControlledLifetimeManager()); // Singleton
            Container.RegisterType<INavigationCommService, NavigationCommService>(new ContainerControlledLifetimeManager()); // Singleton
            Container.RegisterType<ITelemetryLoggerFactory, TelemetryLoggerFactory>(new ContainerControlledLifetimeManager()); // Singleton

            Container.RegisterType<StatusBarViewModel>();
            Container.RegisterType<RtcmViewModel>();
        }
    }
}
