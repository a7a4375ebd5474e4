/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainContent.Controls
{
    /// <summary>
    /// SongMenuControl.xaml 的交互逻辑
    /// </summary>
    public partial class SongMenuControl : UserControl
    {
        public SongMenuControl()
        {
            InitializeComponent();
        }
    }
}
