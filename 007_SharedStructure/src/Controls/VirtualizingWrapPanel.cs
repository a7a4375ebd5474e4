/*
 * Lays item containers out in a grid of fixed ChildWidth x ChildHeight cells, filling each row
 * left to right and starting a new row when the width holds no more cells. MeasureOverride walks
 * the owning ItemsControl's items through the generator, adds the containers it lacks, measures
 * every child at the cell size and reports rows times ChildHeight. ArrangeOverride then places
 * child i by its index. OnItemsChanged drops the containers of removed items and forces a new
 * measure, which recreates whatever is missing. Both passes call PerRow, so they agree on the
 * column count for the same width.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SharedStructure.Controls
{
    /// <summary>
    /// 换行面板: lays the items out left to right in cells of ChildWidth x ChildHeight, wrapping at
    /// the available width. As an items panel it makes a container for every item.
    /// </summary>
    public class VirtualizingWrapPanel : VirtualizingPanel
    {
        public static readonly DependencyProperty ChildWidthProperty =
            DependencyProperty.Register(nameof(ChildWidth), typeof(double), typeof(VirtualizingWrapPanel),
                new FrameworkPropertyMetadata(204.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ChildHeightProperty =
            DependencyProperty.Register(nameof(ChildHeight), typeof(double), typeof(VirtualizingWrapPanel),
                new FrameworkPropertyMetadata(220.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public double ChildWidth
        {
            get => (double)GetValue(ChildWidthProperty);
            set => SetValue(ChildWidthProperty, value);
        }

        public double ChildHeight
        {
            get => (double)GetValue(ChildHeightProperty);
            set => SetValue(ChildHeightProperty, value);
        }

        /// <summary>
        /// With an infinite width, as inside a horizontal scroller, or a cell width of zero or
        /// less, every child goes in one row. Otherwise it is the number of whole cells that fit,
        /// and at least 1: width 650 with ChildWidth 204 gives 3.
        /// </summary>
        private int PerRow(double width)
        {
            if (double.IsInfinity(width) || ChildWidth <= 0)
            {
                return Math.Max(1, InternalChildren.Count);
            }
            return Math.Max(1, (int)(width / ChildWidth));
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            UIElementCollection children = InternalChildren;
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            IItemContainerGenerator generator = ItemContainerGenerator;
            if (owner != null && generator != null && owner.Items.Count > 0)
            {
                // Starting at item 0 with allowStartAtRealizedItem true walks every item.
                // Containers that already exist come back with isNew false and are left in place.
                using (generator.StartAt(generator.GeneratorPositionFromIndex(0), GeneratorDirection.Forward, true))
                {
                    for (int i = 0; i < owner.Items.Count; i++)
                    {
                        var child = (UIElement)generator.GenerateNext(out bool isNew);
                        if (isNew)
                        {
                            // Inserting at i keeps child index i equal to item index i, and
                            // ArrangeOverride's grid position depends on that.
                            if (i >= children.Count)
                            {
                                AddInternalChild(child);
                            }
                            else
                            {
                                InsertInternalChild(i, child);
                            }
                            generator.PrepareItemContainer(child);
                        }
                    }
                }
            }

            var cell = new Size(ChildWidth, ChildHeight);
            foreach (UIElement child in children)
            {
                child.Measure(cell);
            }

            int perRow = PerRow(availableSize.Width);
            // Rounds up: 7 children at 3 per row give (7 + 2) / 3 = 3 rows. No children gives 0
            // rows and height 0, because PerRow returns 1.
            int rows = (children.Count + perRow - 1) / perRow;
            // With an infinite width the desired width is one row of all the cells.
            double width = double.IsInfinity(availableSize.Width) ? perRow * ChildWidth : availableSize.Width;
            return new Size(width, rows * ChildHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int perRow = PerRow(finalSize.Width);
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                // Column i % perRow and row i / perRow: child 4 at 3 per row sits at column 1, row
                // 1, at (204, 220) with the default sizes.
                InternalChildren[i].Arrange(new Rect(i % perRow * ChildWidth, i / perRow * ChildHeight, ChildWidth, ChildHeight));
            }
            return finalSize;
        }

        /// <summary>
        /// Containers of removed items go; MeasureOverride makes those of new ones.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // Removes ItemUICount containers at the change position. For Move and Replace,
                    // the next measure pass creates them again at the right index.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    RemoveInternalChildRange(0, InternalChildren.Count);
                    break;
            }
            // Runs for every action, Add included, since new items get their containers only in
            // MeasureOverride.
            InvalidateMeasure();
        }
    }
}
