/*
 * Music list detail view code-behind that loads its XAML and stops selection-change events not
 * raised by a TabControl.
 */
using System.Windows;
using System.Windows.Controls;
using SharedStructure;

namespace MainContent.View
{
    /// <summary>
    /// 歌单详情
    /// </summary>
    public partial class MusicListDetailView
    {
        public MusicListDetailView()
        {
            InitializeComponent();
        }

        private void Tab_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This is an exact type match, so TabControl subclasses and inner item controls are
            // handled here too.
            if (e.Source.GetType() != typeof(TabControl))
            {
                e.Handled = true;
            }
        }
    }
}
