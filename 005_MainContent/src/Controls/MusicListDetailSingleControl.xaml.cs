/*
 * Code-behind for a song row that shows or hides a child border named SongMenu as the mouse moves
 * over the row's border, depending on where the pointer is.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities.UiTreeHelper;

namespace MainContent.Controls
{
    /// <summary>
    /// MusicListDetailSingleControl.xaml 的交互逻辑
    /// </summary>
    public partial class MusicListDetailSingleControl : UserControl
    {
        public MusicListDetailSingleControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Position is measured relative to the hovered border, and SongMenu is looked up among the
        /// Border descendants of that border's parent. For example, a pointer at (20, 10) shows the
        /// menu, while (8, 10) or (20, 30) collapses it. Every border with that name under the
        /// parent is switched, not only the first.
        /// </summary>
        private void UIElement_OnMouseMove(object sender, MouseEventArgs e)
        {
            var border = sender as Border;
            var point = e.GetPosition(border);
            var visualChild = UiTreeHelper.FindVisualChild<Border>(border.Parent);
            if (point.X>=12&&point.Y>4&&point.Y<28)
            {
                foreach (var border1 in visualChild)
                {
                    if (border1.Name== "SongMenu")
                    {
                        border1.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                foreach (var border1 in visualChild)
                {
                    if (border1.Name == "SongMenu")
                    {
                        border1.Visibility = Visibility.Collapsed;
                    }
                }
            }

        }
    }
}
