/*
 * Attached property that runs a command when the left mouse button goes down anywhere inside a
 * ListBoxItem. Setting a command on a UIElement subscribes a handler to the tunnelling
 * PreviewMouseLeftButtonDown event. Each press is hit-tested at the pointer and the nearest
 * ListBoxItem ancestor of the hit is found. The command stored on the element is then executed
 * with that item container. Unlike the action that filters by visual type, a hit on any visual
 * inside an item counts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Utilities.UiTreeHelper;

namespace SharedStructure.AttachedProperties
{
    /// <summary>
    /// ListboxItem单击事件绑定附加属性
    /// </summary>
    public class PreviewMouseLeftButtonDownCommandAction : DependencyObject
    {
        public static readonly DependencyProperty ElementTypeProperty =
            DependencyProperty.Register("ElementType", typeof(Type), typeof(PreviewMouseLeftButtonDownCommandAction), new PropertyMetadata(null));

        /// <summary>
        /// Registered with Register rather than RegisterAttached, so this value lives on instances
        /// of this class, not on the elements carrying the attached command. The static handlers
        /// never read it.
        /// </summary>
        public Type ElementType
        {
            get => (Type)GetValue(ElementTypeProperty);
            set => SetValue(ElementTypeProperty, value);
        }
        // 实现Command附加属性
        public static readonly DependencyProperty PreviewMouseLeftButtonDownCommandProperty =
            DependencyProperty.RegisterAttached("PreviewMouseLeftButtonDown", typeof(ICommand), typeof(PreviewMouseLeftButtonDownCommandAction),
                new FrameworkPropertyMetadata((ICommand)null, PreviewMouseLeftButtonDownChanged));

        public static void SetPreviewMouseLeftButtonDown(DependencyObject target, ICommand value)
        {
            target.SetValue(PreviewMouseLeftButtonDownCommandProperty, value);
        }

        public static ICommand GetPreviewMouseLeftButtonDown(DependencyObject target)
        {
            return (ICommand)target.GetValue(PreviewMouseLeftButtonDownCommandProperty);
        }
        /// <summary>
        /// Subscribes only on a null-to-command change and unsubscribes only on a command-to-null
        /// change. Replacing one command with another leaves exactly one subscription.
        /// </summary>
        private static void PreviewMouseLeftButtonDownChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {

            UIElement dataGrid = target as UIElement;
            if (dataGrid != null)
            {
                if ((e.NewValue != null) && (e.OldValue == null))
                {
                    dataGrid.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDownMethod;
                }
                else if ((e.NewValue == null) && (e.OldValue != null))
                {
                    dataGrid.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDownMethod;
                }
            }
        }

        public static void PreviewMouseLeftButtonDownMethod(Object sender, MouseButtonEventArgs e)
        {
            UIElement dataGrid = sender as UIElement;
            if (dataGrid != null)
            {
                // 坐标 点击的坐标位置 
                Point point = e.GetPosition(dataGrid);
                // 获取鼠标点击的元素(如果获取SelectedItem 或者 SelectedIndex 需要点击row外得空白处，会出现选中的是上一条数据，所以不采用)
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(dataGrid, point);
                var visualHit = hitTestResult?.VisualHit;
                var listBoxItem = visualHit.FindVisualParent<ListBoxItem>();
                // Presses that land outside every ListBoxItem, such as empty space below the
                // items, leave the event unhandled.
                if (listBoxItem != null)
                {
                    // 执行命令ICommand
                    ICommand command = dataGrid.GetValue(PreviewMouseLeftButtonDownCommandProperty) as ICommand;
                    if (command != null && command.CanExecute(listBoxItem))
                    {
                        command.Execute(listBoxItem);
                    }
                    // Marking the preview event handled, even when CanExecute returned false,
                    // stops later handlers that skip handled events from seeing this press.
                    e.Handled = true;
                }
            }
        }
    }
}
