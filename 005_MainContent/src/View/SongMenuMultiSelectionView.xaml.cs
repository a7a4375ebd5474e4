/*
 * Song list category selection view code-behind that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using SharedStructure;

namespace MainContent.View
{
    /// <summary>
    /// 歌单分类
    /// </summary>
    public partial class SongMenuMultiSelectionView
    {
        public SongMenuMultiSelectionView()
        {
            InitializeComponent();
        }
    }
}
