/*
 * Album detail view code-behind that only loads its XAML layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MainContent.View
{
    /// <summary>
    /// 专辑详情
    /// </summary>
    public partial class AlbumDetailView
    {
        public AlbumDetailView()
        {
            InitializeComponent();
        }
    }
}
