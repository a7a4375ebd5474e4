/*
 * WPF window code-behind whose constructor only loads the window's XAML markup.
 */
using System.Windows;

namespace SyneRix
{
    /// <summary>
    /// Shell.xaml 的交互逻辑
    /// </summary>
    public partial class Shell : Window
    {
        public Shell()
        {
            InitializeComponent();
        }
    }
}
