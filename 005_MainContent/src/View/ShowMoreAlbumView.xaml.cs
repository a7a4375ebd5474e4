/*
 * Code-behind for the view listing more albums; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MainContent.View
{
    public partial class ShowMoreAlbumView
    {
        public ShowMoreAlbumView()
        {
            InitializeComponent();
        }
    }
}
