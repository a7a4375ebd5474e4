/*
 * Ranking detail view code-behind that loads its XAML and stops selection-change events not raised
 * by a TabControl.
 */
using System.Windows;
using System.Windows.Controls;
using SharedStructure;

namespace MainContent.View
{
    /// <summary>
    /// 排行榜详情
    /// </summary>
    public partial class RankingDetailView
    {
        public RankingDetailView()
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
