/*
 * Code-behind with no logic; the constructor just loads the control's XAML.
 */
namespace MainContent.Controls.HomePage
{
    /// <summary>
    /// 首页常规栏目.
    /// </summary>
    public partial class GeneralColumnListBox
    {
        public GeneralColumnListBox()
        {
            InitializeComponent();
        }
    }
}
