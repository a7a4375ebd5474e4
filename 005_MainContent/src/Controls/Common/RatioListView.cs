/*
 * Rescales the GridView columns of a ListView when a flag is on, so that together they fill the
 * control's actual width and keep their relative proportions. Each size change runs the rescale,
 * which first sums the current column widths and then writes each column's share of the width
 * back.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainContent.Controls.Common
{
    public class RatioListView : ListView
    {
        /// <summary>
        /// Defaults to false, so no column is resized until this is set.
        /// </summary>
        public static readonly DependencyProperty IsColumnWidthRatioProperty
            = DependencyProperty.Register(nameof(IsColumnWidthRatio), typeof(bool), typeof(RatioListView),
                new PropertyMetadata(false));

        public bool IsColumnWidthRatio
        {
            get { return (bool)GetValue(IsColumnWidthRatioProperty); }
            set { SetValue(IsColumnWidthRatioProperty, value); }
        }

        public RatioListView()
        {
            this.SizeChanged += SizeChangedWork;
        }

        private void LoadedWork(object sender, RoutedEventArgs e)
        {
            UpdateColumnWidth();
        }

        private void SizeChangedWork(object sender, SizeChangedEventArgs e)
        {
            UpdateColumnWidth();
        }

        private void UpdateColumnWidth()
        {
            if (IsColumnWidthRatio)
            {
                var gridView = View as GridView;
                if (gridView != null)
                {
                    var dispWidth = ActualWidth;
                    var columnCount = gridView.Columns.Count;
                    double sumWidth = 0;
                    foreach (var column in gridView.Columns)
                    {
                        // A column with zero, negative or auto (NaN) width stops the whole update
                        // before any width is written, so the columns are never left half-scaled.
                        if (double.IsNaN(column.Width) || column.Width <= 0)
                        {
                            return;
                        }
                        sumWidth += column.Width;
                    }
                    // sumWidth is positive here, since every column passed the check above. With
                    // widths 100 and 300 (sum 400) and ActualWidth 800, the ratios 0.25 and 0.75
                    // give 200 and 600. The next resize reads back the same proportions.
                    foreach (var column in gridView.Columns)
                    {
                        var ratio = column.Width / sumWidth;
                        column.Width = ratio * dispWidth;

                    }
                }
            }
        }


    }
}
