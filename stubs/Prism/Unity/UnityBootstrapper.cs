// Replacement of Prism's Prism.Unity.UnityBootstrapper (Prism is not served here): starts the
// program on a Unity container, builds the shell and initialises the catalogue's modules.
using System;
using System.Collections.Generic;
using System.Windows;
using CommonServiceLocator;
using Prism.Events;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Unity;

namespace Prism.Unity
{
    public abstract class UnityBootstrapper
    {
        protected IUnityContainer Container { get; private set; }

        protected IModuleCatalog ModuleCatalog { get; private set; }

        protected DependencyObject Shell { get; private set; }

        /// <summary>
        /// The start-up, in this order: module catalogue, container, service locator, view model
        /// locator, shell (its regions are made as its XAML sets their names), then the modules,
        /// each built by the container and initialised in catalogue order.
        /// </summary>
        public void Run()
        {
            ModuleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog();
            Container = new UnityContainer();
            ConfigureContainer();
            var serviceLocator = new UnityServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => serviceLocator);
            ConfigureViewModelLocator();
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }
            foreach (var moduleType in ModuleCatalog.Modules)
            {
                ((IModule)Container.Resolve(moduleType)).Initialize();
            }
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        /// <summary>
        /// One event aggregator and one region manager for the whole program.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance(ModuleCatalog);
            Container.RegisterSingleton<IEventAggregator, EventAggregator>();
            Container.RegisterSingleton<IRegionManager, RegionManager>();
        }

        /// <summary>
        /// View models are built by the container, so their constructor arguments are injected.
        /// </summary>
        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory(type => Container.Resolve(type));
        }
    }

    /// <summary>
    /// The CommonServiceLocator over the Unity container.
    /// </summary>
    public class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public UnityServiceLocatorAdapter(IUnityContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key) => _container.Resolve(serviceType, key);

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => _container.ResolveAll(serviceType);
    }
}
