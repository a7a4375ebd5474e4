// Replacement of Prism's Prism.Regions.Region for a ContentControl host (Prism is not served
// here): a named place in the shell that holds views and shows the one active view.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }

        IEnumerable<object> Views { get; }

        IEnumerable<object> ActiveViews { get; }

        IRegionNavigationService NavigationService { get; }

        void Add(object view);

        void Activate(object view);
    }

    public class Region : IRegion
    {
        private readonly List<object> _views = new List<object>();
        private readonly ContentControl _host;
        private object _activeView;

        public Region(string name, ContentControl host, Func<string, object> createView)
        {
            Name = name;
            _host = host;
            NavigationService = new RegionNavigationService(this, createView);
        }

        public string Name { get; }

        public IEnumerable<object> Views => _views;

        public IEnumerable<object> ActiveViews => _activeView == null ? new object[0] : new[] { _activeView };

        public IRegionNavigationService NavigationService { get; }

        /// <summary>
        /// Adds the view; the first view added to a region with no active view is shown.
        /// </summary>
        public void Add(object view)
        {
            _views.Add(view);
            if (_activeView == null)
            {
                Activate(view);
            }
        }

        /// <summary>
        /// Shows the view in the host, in place of the one shown before.
        /// </summary>
        public void Activate(object view)
        {
            _activeView = view;
            _host.Content = view;
        }
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }

    public class RegionCollection : IRegionCollection
    {
        private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

        /// <summary>
        /// The region of that name; throws KeyNotFoundException when there is none.
        /// </summary>
        public IRegion this[string regionName] => _regions[regionName];

        public bool ContainsRegionWithName(string regionName) => _regions.ContainsKey(regionName);

        internal void Add(IRegion region)
        {
            _regions.Add(region.Name, region);
        }
    }
}
