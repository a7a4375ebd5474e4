/*
 * WPF user control code-behind; its layout and behavior come entirely from the paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MainContent.View.LocalHires
{
    /// <summary>
    /// LocalHiresSingleSongAtoZView.xaml 的交互逻辑
    /// </summary>
    public partial class LocalHiresSingleSongAtoZView : UserControl
    {
        public LocalHiresSingleSongAtoZView()
        {
            // Without this call, the content declared in XAML is never built.
            InitializeComponent();
        }
    }
}
