/*
 * Resizes the ranking list's wrap-panel tiles on each size change, using larger tiles when the
 * main window is at its maximum width.
 */
using System.Windows.Controls;
using SharedStructure.Controls;
using Utilities.UiTreeHelper;
using Application = System.Windows.Application;
using SizeChangedEventArgs = System.Windows.SizeChangedEventArgs;

namespace MainContent.View
{
    public partial class RankingView
    {
        public RankingView()
        {
            InitializeComponent();
        }

        private void RankingView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var lpList = UiTreeHelper.FindVisualChild<VirtualizingWrapPanel>(RankingList);
            // If no panel is found, nothing changes; otherwise only the first panel found is
            // resized.
            if (lpList.Count == 0) return;
            
            // Exact equality with MaxWidth selects 480 by 728 tiles, so any smaller width, even
            // slightly smaller, gives 280 by 436.
            if (Application.Current.MainWindow.Width == Application.Current.MainWindow.MaxWidth)
            {
                lpList[0].ChildHeight = 728;
                lpList[0].ChildWidth = 480;
            }
            else
            {
                lpList[0].ChildHeight = 436; //8*52+20
                lpList[0].ChildWidth = 280;
            }
        }
    }
}
