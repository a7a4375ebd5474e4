/*
 * Code-behind for a list control whose constructor only loads its XAML-defined content through
 * InitializeComponent, with no further members.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainContent.Controls.MyCollection
{
    /// <summary>
    /// BatchManagementSongMenuListBox.xaml 的交互逻辑
    /// </summary>
    public partial class BatchManagementSongMenuListBox : UserControl
    {
        public BatchManagementSongMenuListBox()
        {
            InitializeComponent();
        }
    }
}
