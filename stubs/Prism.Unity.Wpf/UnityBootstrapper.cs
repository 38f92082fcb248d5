// Stand-in for Prism.Unity.Wpf (Prism.Unity.UnityBootstrapper): runs the start sequence over a
// Unity container: module catalog, container with the event aggregator and region registry as
// singletons, shell, then every module of the catalog resolved from the container and initialized.
using System;
using System.Windows;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Modularity;
using Prism.Regions;

namespace Prism.Unity
{
    public abstract class UnityBootstrapper
    {
        public IUnityContainer Container { get; protected set; }

        public DependencyObject Shell { get; protected set; }

        public IModuleCatalog ModuleCatalog { get; protected set; }

        public void Run()
        {
            ModuleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog();
            Container = new UnityContainer();
            ConfigureContainer();
            Shell = CreateShell();
            if (Shell != null)
                InitializeShell();
            foreach (Type moduleType in ModuleCatalog.Modules)
            {
                ((IModule)Container.Resolve(moduleType)).Initialize();
            }
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<IModuleCatalog>(ModuleCatalog);
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterInstance<IRegionViewRegistry>(new RegionViewRegistry(t => Container.Resolve(t)));
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }
    }
}
