// Replacement of Prism's Prism.Regions navigation journal (Prism is not served here): the back
// and forward history of one region's navigations.
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    public interface IRegionNavigationJournalEntry
    {
        Uri Uri { get; }

        NavigationParameters Parameters { get; }
    }

    public class RegionNavigationJournalEntry : IRegionNavigationJournalEntry
    {
        public RegionNavigationJournalEntry(Uri uri, NavigationParameters parameters)
        {
            Uri = uri;
            Parameters = parameters;
        }

        public Uri Uri { get; }

        public NavigationParameters Parameters { get; }

        /// <summary>
        /// With a null Uri this throws, where Prism's entry falls back to the base ToString.
        /// </summary>
        public override string ToString() => Uri.ToString();
    }

    /// <summary>
    /// Prism's interface also has Clear and a settable NavigationTarget; this one has neither.
    /// </summary>
    public interface IRegionNavigationJournal
    {
        IRegionNavigationJournalEntry CurrentEntry { get; }

        bool CanGoBack { get; }

        bool CanGoForward { get; }

        void GoBack();

        void GoForward();
    }

    public class RegionNavigationJournal : IRegionNavigationJournal
    {
        // The names are kept as they are: view models clear forwardStack by reflection.
        private readonly Stack<IRegionNavigationJournalEntry> backStack = new Stack<IRegionNavigationJournalEntry>();
        private readonly Stack<IRegionNavigationJournalEntry> forwardStack = new Stack<IRegionNavigationJournalEntry>();
        private readonly RegionNavigationService _navigationTarget;

        public RegionNavigationJournal(RegionNavigationService navigationTarget)
        {
            _navigationTarget = navigationTarget;
        }

        public IRegionNavigationJournalEntry CurrentEntry { get; private set; }

        public bool CanGoBack => backStack.Count > 0;

        public bool CanGoForward => forwardStack.Count > 0;

        public void GoBack()
        {
            if (CanGoBack && _navigationTarget.Navigate(backStack.Peek().Uri, backStack.Peek().Parameters, false))
            {
                forwardStack.Push(CurrentEntry);
                CurrentEntry = backStack.Pop();
            }
        }

        public void GoForward()
        {
            if (CanGoForward && _navigationTarget.Navigate(forwardStack.Peek().Uri, forwardStack.Peek().Parameters, false))
            {
                backStack.Push(CurrentEntry);
                CurrentEntry = forwardStack.Pop();
            }
        }

        /// <summary>
        /// A new navigation: the current entry goes on the back stack and the forward history ends.
        /// </summary>
        internal void RecordNavigation(IRegionNavigationJournalEntry entry)
        {
            if (CurrentEntry != null)
            {
                backStack.Push(CurrentEntry);
            }
            forwardStack.Clear();
            CurrentEntry = entry;
        }
    }
}
