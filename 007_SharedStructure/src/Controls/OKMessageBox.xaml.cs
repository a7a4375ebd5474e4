using System.Windows;

namespace SharedStructure.Controls
{
    /// <summary>
    /// 消息框: ShowDialog returns true when the user chooses to open the message.
    /// </summary>
    public partial class OKMessageBox : Window
    {
        /// <param name="okButtonVisibility">Collapsed when there is nothing to open</param>
        public OKMessageBox(string title, string msg, Visibility okButtonVisibility)
        {
            InitializeComponent();
            Title = title;
            TxtMsg.Text = msg;
            OKBtn.Visibility = okButtonVisibility;
        }

        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
