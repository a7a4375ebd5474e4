// Replacement of Prism's Prism.Regions.RegionManager (Prism is not served here): the regions
// the shell declares with the RegionName attached property, the views registered for them, and
// navigation by view type name. Views are built by the Unity container.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using Prism.Mvvm;
using Unity;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);
    }

    public class RegionManager : IRegionManager
    {
        /// <summary>
        /// Set on a ContentControl in XAML, it makes the control a region of that name at once.
        /// </summary>
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(OnRegionNameChanged));

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var regionManager = (RegionManager)ServiceLocator.Current.GetInstance<IRegionManager>();
            regionManager.CreateRegion((string)e.NewValue, (ContentControl)d);
        }

        private readonly IUnityContainer _container;
        private readonly RegionCollection _regions = new RegionCollection();
        private readonly Dictionary<string, List<Type>> _registeredViews = new Dictionary<string, List<Type>>();

        public RegionManager(IUnityContainer container)
        {
            _container = container;
        }

        public IRegionCollection Regions => _regions;

        /// <summary>
        /// Records the view type for the region; it is built and added now if the region exists,
        /// or when the region is created.
        /// </summary>
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            RegisteredViews(regionName).Add(viewType);
            if (_regions.ContainsRegionWithName(regionName))
            {
                _regions[regionName].Add(CreateView(viewType));
            }
            return this;
        }

        public void RequestNavigate(string regionName, string source)
        {
            RequestNavigate(regionName, source, null);
        }

        /// <summary>
        /// Navigates the region to the view whose type name is the source; an unknown region is
        /// logged and left alone.
        /// </summary>
        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            if (!_regions.ContainsRegionWithName(regionName))
            {
                Trace.TraceError("Navigation to {0}: there is no region {1}.", source, regionName);
                return;
            }
            _regions[regionName].NavigationService.RequestNavigate(new Uri(source, UriKind.RelativeOrAbsolute), navigationParameters);
        }

        private void CreateRegion(string regionName, ContentControl host)
        {
            var region = new Region(regionName, host, viewName => CreateView(regionName, viewName));
            _regions.Add(region);
            foreach (var viewType in RegisteredViews(regionName))
            {
                region.Add(CreateView(viewType));
            }
        }

        private List<Type> RegisteredViews(string regionName)
        {
            if (!_registeredViews.TryGetValue(regionName, out var viewTypes))
            {
                viewTypes = new List<Type>();
                _registeredViews[regionName] = viewTypes;
            }
            return viewTypes;
        }

        /// <summary>
        /// A new view for a navigation: a type registered with the region under that name, or one
        /// the container has under that name for object.
        /// </summary>
        private object CreateView(string regionName, string viewName)
        {
            var viewType = RegisteredViews(regionName).FirstOrDefault(type => type.Name == viewName || type.FullName == viewName);
            if (viewType != null)
            {
                return CreateView(viewType);
            }
            if (_container.IsRegistered(typeof(object), viewName))
            {
                return AutoWire(_container.Resolve<object>(viewName));
            }
            throw new InvalidOperationException($"No view named {viewName} is registered for region {regionName}.");
        }

        private object CreateView(Type viewType) => AutoWire(_container.Resolve(viewType));

        // A view that has no DataContext of its own gets the view model registered for it.
        private static object AutoWire(object view)
        {
            if (view is FrameworkElement element && element.DataContext == null)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(element, (v, viewModel) => ((FrameworkElement)v).DataContext = viewModel);
            }
            return view;
        }
    }
}
