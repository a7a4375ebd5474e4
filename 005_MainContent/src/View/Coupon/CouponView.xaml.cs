/*
 * WPF user control code-behind; its constructor does nothing beyond loading the XAML markup.
 */
using System.Windows.Controls;

namespace MainContent.View.Coupon
{
    /// <summary>
    /// CouponView.xaml 的交互逻辑
    /// </summary>
    public partial class CouponView : UserControl
    {
        public CouponView()
        {
            InitializeComponent();
        }
    }
}
