/*
 * Loads the tab view's XAML layout and stops selection-change events that come from anything but a
 * TabControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Prism.Regions;
using SharedStructure;
using Utilities.UiTreeHelper;

namespace MainContent.View
{
    [ViewSortHint("04")]
    public partial class MainContentTabControlView
    {
        public MainContentTabControlView()
        {
            InitializeComponent();
        }

        private void MCTab_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source.GetType() != typeof(TabControl))
            {
                // Selection changes bubbling up from inner list controls, or from TabControl
                // subclasses, are marked handled so they route no further.
                e.Handled = true;
            }
        }
    }
}
