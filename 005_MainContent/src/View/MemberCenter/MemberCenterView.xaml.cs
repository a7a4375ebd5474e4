/*
 * Code-behind for a XAML user control; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MainContent.View.MemberCenter
{
    /// <summary>
    /// MemberCenterView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCenterView : UserControl
    {
        public MemberCenterView()
        {
            InitializeComponent();
        }
    }
}
