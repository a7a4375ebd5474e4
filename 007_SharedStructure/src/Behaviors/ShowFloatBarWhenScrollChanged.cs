/*
 * Behavior for a ScrollViewer that shows TargetControl once the content is scrolled past
 * VerticalOffset, and hides it again at or below that point. It subscribes to ScrollChanged in
 * OnAttached and unsubscribes in OnDetaching. Visibility is set only inside that handler, so
 * TargetControl keeps its own initial visibility until the first scroll change arrives.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace SharedStructure.Behaviors
{
    public class ShowFloatBarWhenScrollChanged : Behavior<ScrollViewer>
    {
        /// <summary>
        /// The threshold compared with the viewer's own VerticalOffset. It is an int, so a
        /// fractional threshold cannot be set.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.Register(nameof(VerticalOffset), typeof(int), typeof(ShowFloatBarWhenScrollChanged), new PropertyMetadata(0));
        public static readonly DependencyProperty TargetControlProperty =
            DependencyProperty.Register(nameof(TargetControl), typeof(FrameworkElement), typeof(ShowFloatBarWhenScrollChanged), new PropertyMetadata(null));
        public static readonly DependencyProperty IsCollapsedProperty =
            DependencyProperty.Register(nameof(IsCollapsed), typeof(bool), typeof(ShowFloatBarWhenScrollChanged), new PropertyMetadata(true));

        public int VerticalOffset
        {
            get => (int)GetValue(VerticalOffsetProperty);
            set => SetValue(VerticalOffsetProperty, value);
        }

        public FrameworkElement TargetControl
        {
            get => (FrameworkElement)GetValue(TargetControlProperty);
            set => SetValue(TargetControlProperty, value);
        }

        public bool IsCollapsed
        {
            get => (bool)GetValue(IsCollapsedProperty);
            set => SetValue(IsCollapsedProperty, value);
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Without a target the handler does nothing.
            if (TargetControl != null)
            {
                // The comparison is strictly greater: with a threshold of 200, an offset of 200.5
                // shows the target and an offset of exactly 200 hides it.
                if (AssociatedObject.VerticalOffset > VerticalOffset)
                {

                    TargetControl.Visibility = Visibility.Visible;
                }
                else
                {
                    // Collapsed removes the target from layout, while Hidden keeps its space.
                    // IsCollapsed defaults to true.
                    if (IsCollapsed)
                    {
                        TargetControl.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        TargetControl.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.ScrollChanged += ScrollViewer_ScrollChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ScrollChanged -= ScrollViewer_ScrollChanged;
        }
    }
}
