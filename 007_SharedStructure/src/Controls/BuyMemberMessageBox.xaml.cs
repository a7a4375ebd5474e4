/*
 * Code-behind for a dialog that closes on cancel or, on buy, opens a modal browser window,
 * centered on screen, at the membership-purchase address in HttpService.Constant.BuyMember.
 */
using System.Windows;
using System.Windows.Controls;

namespace SharedStructure.Controls
{
    /// <summary>
    /// BuyMemberMessageBox.xaml の相互作用ロジック
    /// </summary>
    public partial class BuyMemberMessageBox : Window
    {
        public BuyMemberMessageBox()
        {
            InitializeComponent();
        }

        private void Cencel_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Buy_OnClick(object sender, RoutedEventArgs e)
        {
            var WebBrowserControl = new WebBrowserControl(HttpService.Constant.BuyMember);
            WebBrowserControl.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog blocks until the browser window closes, and this dialog then stays open.
            WebBrowserControl.ShowDialog();

        }
    }
}
