/*
 * Code-behind for a top bar that closes, minimizes or toggles the size of the main window. The
 * maxForm flag records which size was last applied, and the toggle swaps the visible button to
 * match. Each resize switches the window between its MinWidth/MinHeight and MaxWidth/MaxHeight,
 * then re-centres it on the primary screen.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Regions;
using Utilities.UiTreeHelper;

namespace TopActionBar.View
{
    /// <summary>
    /// TopActionBarView.xaml 的交互逻辑
    /// </summary>
    [ViewSortHintAttribute("02")]
    public partial class TopActionBarView : UserControl
    {
        /// <summary>
        /// False until the first resize click, so that first click always grows the window to its
        /// maximum size.
        /// </summary>
        private bool maxForm = false;

        public TopActionBarView()
        {
            InitializeComponent();
            // On primary screens narrower than 1920 units the resize toggle is hidden from the
            // start.
            if (SystemParameters.FullPrimaryScreenWidth < 1920d)
            {
                ResizeBtn.Visibility = Visibility.Collapsed;
            }
        }

        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            // Closes whichever window hosts this control; with no hosting window, the whole
            // application shuts down.
            Window win = Utilities.UiTreeHelper.UiTreeHelper.FindVisualParent<Window>(this);
            if (win != null)
            {
                win.Close();
            }
            else
            {
                Application.Current.Shutdown();
            }
        }

        private void ResizeBtn_OnClick(object sender, RoutedEventArgs e)
        {
            if (maxForm)
            {
                Application.Current.MainWindow.Height = Application.Current.MainWindow.MinHeight;
                Application.Current.MainWindow.Width = Application.Current.MainWindow.MinWidth;
                maxForm = false;
                ResizeBtn.Visibility = Visibility.Visible;
                SmallBtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                Application.Current.MainWindow.Height = Application.Current.MainWindow.MaxHeight;
                Application.Current.MainWindow.Width = Application.Current.MainWindow.MaxWidth;
                maxForm = true;
                ResizeBtn.Visibility = Visibility.Collapsed;
                SmallBtn.Visibility = Visibility.Visible;
            }

            Application.Current.MainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            // Centring example: screen width 1920 and window width 1200 give Left = (1920 - 1200)
            // / 2 = 360.
            Application.Current.MainWindow.Left = ((SystemParameters.FullPrimaryScreenWidth) - Application.Current.MainWindow.Width) / 2;
            Application.Current.MainWindow.Top = ((SystemParameters.FullPrimaryScreenHeight) - Application.Current.MainWindow.Height) / 2;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Acts on the application's main window, not on the hosting window found by the close
            // handler.
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

    }
}
