/*
 * Code-behind for a list control that adds no logic beyond loading its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainContent.Controls.MyCollection
{
    /// <summary>
    /// BatchManagementAlbumListBox.xaml 的交互逻辑
    /// </summary>
    public partial class BatchManagementAlbumListBox : UserControl
    {
        public BatchManagementAlbumListBox()
        {
            InitializeComponent();
        }
    }
}
