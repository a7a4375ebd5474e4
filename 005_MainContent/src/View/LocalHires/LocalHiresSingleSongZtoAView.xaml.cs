/*
 * Code-behind for a WPF user control whose content is defined wholly in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MainContent.View.LocalHires
{
    /// <summary>
    /// LocalHiresSingleSongZtoAView.xaml 的交互逻辑
    /// </summary>
    public partial class LocalHiresSingleSongZtoAView : UserControl
    {
        public LocalHiresSingleSongZtoAView()
        {
            // Builds this instance's element tree from the markup.
            InitializeComponent();
        }
    }
}
