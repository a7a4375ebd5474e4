// Replacement of Prism's Prism.Regions.RegionNavigationService (Prism is not served here):
// navigates a region to a view named by its type name, telling the views and view models that
// implement INavigationAware, and records the navigation in the region's journal.
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Prism.Regions
{
    public interface IRegionNavigationService
    {
        IRegion Region { get; }

        IRegionNavigationJournal Journal { get; }

        void RequestNavigate(Uri target, NavigationParameters navigationParameters);
    }

    public class RegionNavigationService : IRegionNavigationService
    {
        private readonly Func<string, object> _createView;

        /// <param name="createView">Builds a new view for a view name; throws when none is known.</param>
        public RegionNavigationService(IRegion region, Func<string, object> createView)
        {
            Region = region;
            _createView = createView;
            Journal = new RegionNavigationJournal(this);
        }

        public IRegion Region { get; }

        public IRegionNavigationJournal Journal { get; }

        public void RequestNavigate(Uri target, NavigationParameters navigationParameters)
        {
            Navigate(target, navigationParameters, true);
        }

        /// <summary>
        /// Runs the navigation at once. A failure, in finding the view or in the views' own
        /// handlers, is logged and reported by the result, not thrown.
        /// </summary>
        internal bool Navigate(Uri target, NavigationParameters navigationParameters, bool record)
        {
            try
            {
                var context = new NavigationContext(this, target, navigationParameters);
                foreach (var activeView in Region.ActiveViews.ToArray())
                {
                    Notify(activeView, aware => aware.OnNavigatedFrom(context));
                }

                var viewName = target.OriginalString.Split('?')[0].Trim('/');
                var view = Region.Views.FirstOrDefault(candidate =>
                    (candidate.GetType().Name == viewName || candidate.GetType().FullName == viewName)
                    && IsNavigationTarget(candidate, context));
                if (view == null)
                {
                    view = _createView(viewName);
                    Region.Add(view);
                }
                Region.Activate(view);

                if (record)
                {
                    ((RegionNavigationJournal)Journal).RecordNavigation(new RegionNavigationJournalEntry(target, context.Parameters));
                }
                Notify(view, aware => aware.OnNavigatedTo(context));
                return true;
            }
            catch (Exception exception)
            {
                Trace.TraceError("Navigation of region {0} to {1} failed: {2}", Region.Name, target, exception);
                return false;
            }
        }

        private static bool IsNavigationTarget(object view, NavigationContext context)
        {
            var answer = true;
            Notify(view, aware => answer &= aware.IsNavigationTarget(context));
            return answer;
        }

        // The view first, then its view model.
        private static void Notify(object view, Action<INavigationAware> action)
        {
            if (view is INavigationAware viewAware)
            {
                action(viewAware);
            }
            if (view is FrameworkElement element && element.DataContext is INavigationAware viewModelAware)
            {
                action(viewModelAware);
            }
        }
    }
}
