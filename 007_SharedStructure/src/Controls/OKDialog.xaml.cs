using System.Windows;

namespace SharedStructure.Controls
{
    /// <summary>
    /// 确定对话框: a message with one OK button.
    /// </summary>
    public partial class OKDialog : Window
    {
        public OKDialog(string title, string msg)
        {
            InitializeComponent();
            Title = title;
            TxtMsg.Text = msg;
        }

        private void OK_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
