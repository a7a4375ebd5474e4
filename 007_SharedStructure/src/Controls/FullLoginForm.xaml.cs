/*
 * Code-behind for a window that opens a modal login dialog and, once it succeeds, registers the
 * device through HttpFactory.LogInDevice using the id from Sessions.userInfo before closing
 * itself; cancel just closes it.
 */
using System.Windows;
using System.Windows.Controls;
using HttpService;
using SharedStructure.CommonData;

namespace SharedStructure.Controls
{
    /// <summary>
    /// FullLoginForm.xaml の相互作用ロジック
    /// </summary>
    public partial class FullLoginForm : Window
    {
        public FullLoginForm()
        {
            InitializeComponent();
        }

        private void Cencel_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void LogIn_Click(object sender, RoutedEventArgs e)
        {
            var log = new SharedStructure.LogIn();
            log.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog returns a nullable bool, so only an explicit true proceeds; false or null
            // leaves this window open.
            if (log.ShowDialog() == true)
            {

                // The request is started without awaiting, so the window closes before its result
                // arrives.
                var task = HttpFactory.LogInDevice(new HttpService.Models.Request.CommonRequest()
                {
                    header = new HttpService.Models.Header()
                    {
                        sonySelectId = Sessions.userInfo.sonySelectId
                    }
                });
                task.ContinueWith(r =>
                {
                });

                this.Close();
            }
        }
    }
}
