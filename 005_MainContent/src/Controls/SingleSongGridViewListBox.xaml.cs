/*
 * Code-behind for a list control that adds nothing beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainContent.Controls
{
    /// <summary>
    /// SingleSongGridViewListBox.xaml 的交互逻辑
    /// </summary>
    public partial class SingleSongGridViewListBox : UserControl
    {
        public SingleSongGridViewListBox()
        {
            InitializeComponent();
        }
    }
}
