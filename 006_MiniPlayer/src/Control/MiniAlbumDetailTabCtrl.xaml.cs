/*
 * Code-behind for a tabbed user control whose selection handler keeps selection changes raised by
 * controls inside the tabs from bubbling further up.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiniPlayer.Control
{
    /// <summary>
    /// MiniAlbumDetailTabCtrl.xaml の相互作用ロジック
    /// </summary>
    public partial class MiniAlbumDetailTabCtrl : UserControl
    {
        public MiniAlbumDetailTabCtrl()
        {
            InitializeComponent();
        }

        private void Tab_OnSelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // SelectionChanged is a bubbling routed event, so marking non-TabControl sources
            // handled stops nested selectors' changes from reaching ancestors, while the tab
            // control's own changes keep routing.
            if ( e.Source.GetType() != typeof(System.Windows.Controls.TabControl) )
                e.Handled = true;
        }
    }
}
