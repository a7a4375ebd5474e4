/*
 * Shows a message window that offers an update button when a newer release exists, or only a close
 * button otherwise. The update button passes the download address to Process.Start and closes the
 * window.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace MainContent.Controls.Setting
{
    /// <summary>
    /// UpdataMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class UpdataMessageBox : Window
    {
        private string url;
        /// <summary>
        /// An empty downUrl fails the absolute-URI check in UpdateBtn_OnClick, so that button then
        /// only closes the window.
        /// </summary>
        public UpdataMessageBox(string msg, bool haveNewRelease,string downUrl="")
        {
            InitializeComponent();
            TxtMsg.Text = msg;
            url = downUrl;
            if (haveNewRelease)
            {
                OKCancelPanel.Visibility = Visibility.Visible;
            }
            else
            {
                OKPanel.Visibility = Visibility.Visible;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void UpdateBtn_OnClick(object sender, RoutedEventArgs e)
        {
            Uri uri;
            // Only absolute http or https addresses are launched. Relative paths, file URIs and
            // other schemes are skipped, and the window still closes.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
            Close();
        }
    }
}
