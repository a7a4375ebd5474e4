/*
 * Code-behind for a XAML user control; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MainContent.View.LocalHires
{
    /// <summary>
    /// LocalHiresMainView.xaml 的交互逻辑
    /// </summary>
    public partial class LocalHiresMainView : UserControl
    {
        public LocalHiresMainView()
        {
            InitializeComponent();
        }
    }
}
