/*
 * Behavior that lets a window be dragged by pressing the left mouse button on any part of it that
 * does not handle the press itself.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace SharedStructure.Behaviors
{
    /// <summary>
    /// 窗体移动
    /// </summary>
    public class WindowDragMoveBehavior : Behavior<Window>
    {
        private void MouseLeftButtonDownWindowMove(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject != null)
            {
                // DragMove returns only once the button is released; after that the press is
                // marked handled.
                AssociatedObject.DragMove();
                e.Handled = true;
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += MouseLeftButtonDownWindowMove;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseLeftButtonDown -= MouseLeftButtonDownWindowMove;
        }
    }
}
