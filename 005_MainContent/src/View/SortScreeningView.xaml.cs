/*
 * Sort-and-filter side panel whose width doubles as its state: 64 is collapsed and 549 is
 * expanded. The sort and filter toggles each expand it and show their own panel while unchecking
 * the other; closing shrinks it, and the size-change handler then clears both toggles. A brand
 * list is shown or hidden together with scrolling, and a reset handler re-checks the "全部" option
 * in each filter group.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Utilities.UiTreeHelper;

namespace MainContent.View
{
    /// <summary>
    /// 排序与筛选
    /// </summary>
    public partial class SortScreeningView
    {
        public SortScreeningView()
        {
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the width changes here; the toggles are cleared by the size-change handler once
            // the collapsed width is laid out.
            this.Width = 64;
        }

        private void SortBtn_OnClick(object sender, RoutedEventArgs e)
        {
            this.Width = 549;
            ScreeningBtn.IsChecked = false;
            ScreeningPanel.Visibility = Visibility.Collapsed;
            SortPanel.Visibility = Visibility.Visible;
        }

        private void ScreeningBtn_OnClick(object sender, RoutedEventArgs e)
        {
            this.Width = 549;
            SortBtn.IsChecked = false;
            ScreeningPanel.Visibility = Visibility.Visible;
            SortPanel.Visibility = Visibility.Collapsed;
        }

        private void SortScreeningView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This compares the laid-out width, so the toggles are also cleared if the view
            // reaches 64 by any other means.
            if (this.ActualWidth == 64)
            {
                SortBtn.IsChecked = false;
                ScreeningBtn.IsChecked = false;
            }
        }

        private void Back_OnClick(object sender, RoutedEventArgs e)
        {
            Scroll.ScrollToBottom();
            MoreBrandPanel.Visibility = Visibility.Collapsed;
        }

        private void ShowMore_OnClick(object sender, RoutedEventArgs e)
        {
            Scroll.ScrollToTop();
            MoreBrandPanel.Visibility = Visibility.Visible;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Each ItemsControl found under the filter panel is treated as one group of radio
            // buttons.
            var lpList = UiTreeHelper.FindVisualChild<ItemsControl>(ScreeningPanel);
            if (lpList.Count <= 0) return;
            foreach (var per in lpList)
            {
                var rbList = UiTreeHelper.FindVisualChild<RadioButton>(per);
                foreach (var per2 in rbList)
                {
                    // Buttons are matched by their displayed text, and the break checks only the
                    // first match in each group.
                    if (per2.Content.ToString() == "全部")
                    {
                        per2.IsChecked = true;
                        break;
                    }
                }
            }
        }
    }
}
