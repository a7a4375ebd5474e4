/*
 * Attached property that runs a command when the left mouse button goes down on a DataGrid row.
 * Setting a command on a UIElement subscribes a handler to the tunnelling
 * PreviewMouseLeftButtonDown event. The handler hit-tests the pointer, climbs to the enclosing
 * DataGridRow and executes the command read back from the element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Utilities.UiTreeHelper;

namespace SharedStructure.AttachedProperties
{
    public class PreviewMouseLeftButtonDownDataGridRowCommandAction
    {
        // 实现Command附加属性
        public static readonly DependencyProperty PreviewMouseLeftButtonDownCommandProperty =
            DependencyProperty.RegisterAttached("PreviewMouseLeftButtonDown", typeof(ICommand), typeof(PreviewMouseLeftButtonDownDataGridRowCommandAction),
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
        /// Attaches only on a null-to-command change and detaches only on a command-to-null change.
        /// One command replacing another keeps the existing subscription.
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
                // DataGridRowHeader这一行左边的行表头
                var dataGridRow = visualHit.FindVisualParent<DataGridRow>();
                // Presses outside any row leave the event untouched, so the grid handles them as
                // usual.
                if (dataGridRow != null)
                {
                    // 执行命令ICommand
                    ICommand command = dataGrid.GetValue(PreviewMouseLeftButtonDownCommandProperty) as ICommand;
                    // The parameter is the DataGridRow container, not its Item as in the
                    // double-click action. A command shared between the two actions therefore
                    // receives different types.
                    if (command != null && command.CanExecute(dataGridRow))
                    {
                        command.Execute(dataGridRow);
                    }
                    // Marked handled whenever a row is hit, so later mouse-down handlers that skip
                    // handled events do not run for that press.
                    e.Handled = true;
                }
            }
        }
    }
}
