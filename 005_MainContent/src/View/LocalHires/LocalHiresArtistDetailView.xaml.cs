/*
 * Code-behind for a WPF user control; its constructor only calls InitializeComponent, which loads
 * the XAML.
 */
using System.Windows.Controls;

namespace MainContent.View.LocalHires
{
    /// <summary>
    /// LocalHiresArtistDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class LocalHiresArtistDetailView : UserControl
    {
        public LocalHiresArtistDetailView()
        {
            InitializeComponent();
        }
    }
}
