/*
 * Attached property that runs a command when the left mouse button goes down on certain visuals
 * inside a ListBoxItem. Setting a command on a UIElement subscribes a handler to the tunnelling
 * PreviewMouseLeftButtonDown event. On each press the handler hit-tests the pointer and accepts
 * only an Image, Button, Rectangle, TextBlock or Ellipse hit. It then finds the enclosing
 * ListBoxItem and runs the command read back from the element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Utilities.UiTreeHelper;

namespace SharedStructure.AttachedProperties
{
    /// <summary>
    /// 搜索 listboxitem按钮点击事件附加属性
    /// </summary>
    public class PreviewLeftButtonDownListBoxItemCommandAction : DependencyObject
    {
        public static readonly DependencyProperty PreviewMouseLeftButtonDownCommandProperty =
            DependencyProperty.RegisterAttached("PreviewMouseLeftButtonDown", typeof(ICommand), typeof(PreviewLeftButtonDownListBoxItemCommandAction),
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
        /// Attaches only when a command replaces null and detaches only when null replaces a
        /// command, so replacing one command with another keeps the single subscription.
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
                // A press on the item's background, or on any visual of another type, falls
                // through untouched, so normal mouse handling continues.
                if (hitTestResult?.VisualHit is Image || hitTestResult?.VisualHit is Button ||
                    hitTestResult?.VisualHit is Rectangle || hitTestResult?.VisualHit is TextBlock || hitTestResult?.VisualHit is Ellipse)
                {//注意控件类型
                    var listBoxItem = hitTestResult.VisualHit.FindVisualParent<ListBoxItem>();
                    if (listBoxItem != null)
                    {
                        // 执行命令ICommand
                        ICommand command = dataGrid.GetValue(PreviewMouseLeftButtonDownCommandProperty) as ICommand;
                        // The parameter is the ListBoxItem container itself, not the data item
                        // bound to it.
                        if (command != null && command.CanExecute(listBoxItem))
                        {
                            command.Execute(listBoxItem);
                        }
                        // The press is marked handled even when no command runs. Because this is
                        // the preview pass, later mouse-down handlers that skip handled events do
                        // not run for this press.
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
