/*
 * Code-behind for a song-menu list that resizes the items of its wrap panel whenever the control's
 * size changes, choosing a larger item size when the main window is at its maximum width.
 */
using System.Windows;
using System.Windows.Controls;
using SharedStructure.Controls;
using Utilities.UiTreeHelper;

namespace MainContent.Controls.MyCollection
{
    /// <summary>
    /// SongMenuListBox.xaml 的交互逻辑
    /// </summary>
    public partial class SongMenuListBox : UserControl
    {
        public SongMenuListBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the first VirtualizingWrapPanel found inside SongMenuListCtrl is adjusted. When
        /// none is found, for example before the list has built its panel, the handler returns
        /// without changes.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var findVisualChild = UiTreeHelper.FindVisualChild<VirtualizingWrapPanel>(SongMenuListCtrl);
            if (findVisualChild.Count==0)
            {
                return;
            }

            // The size depends on an exact width comparison. A window at its MaxWidth gets 225 by
            // 250 items, and any other width gets 204 by 220.
            if (Application.Current.MainWindow.Width== Application.Current.MainWindow.MaxWidth)
            {
                findVisualChild[0].ChildHeight = 250;
                findVisualChild[0].ChildWidth = 225;
            }
            else
            {
                findVisualChild[0].ChildHeight = 220;
                findVisualChild[0].ChildWidth = 204;
            }
        }
    }
}
