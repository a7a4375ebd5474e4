using System;
using System.Windows;

namespace SharedStructure.Controls
{
    /// <summary>
    /// 网页窗口: shows the page at the given address.
    /// </summary>
    public partial class WebBrowserControl : Window
    {
        public WebBrowserControl(string url)
        {
            InitializeComponent();
            Browser.Navigate(new Uri(url));
        }
    }
}
