/*
 * Attached property that, once a command is set on a control, listens for double-clicks and runs
 * that command for the DataGrid row under the pointer. Setting the property subscribes
 * MouseDoubleClickMethod through MouseDoubleClickChanged. At click time the handler hit-tests the
 * pointer position and climbs to the enclosing DataGridRow. It then reads the command back from
 * the same property, so whichever command is set when the click happens is the one that runs.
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
    /// 双击DataGridRow 事件绑定附加属性
    /// </summary>
    public class DataGridRowMouseDoubleClickCommandAction
    {
        // 实现Command附加属性
        public static readonly DependencyProperty MouseDoubleClickCommandProperty =
            DependencyProperty.RegisterAttached("MouseDoubleClick", typeof(ICommand), typeof(DataGridRowMouseDoubleClickCommandAction),
                new FrameworkPropertyMetadata((ICommand)null, MouseDoubleClickChanged));

        public static void SetMouseDoubleClick(DependencyObject target, ICommand value)
        {
            target.SetValue(MouseDoubleClickCommandProperty, value);
        }

        public static ICommand GetMouseDoubleClick(DependencyObject target)
        {
            return (ICommand)target.GetValue(MouseDoubleClickCommandProperty);
        }
        /// <summary>
        /// Subscribes only when a command replaces null and unsubscribes only when null replaces a
        /// command, so swapping one command for another keeps a single subscription. Targets that
        /// are not a Control are ignored.
        /// </summary>
        private static void MouseDoubleClickChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {

            Control dataGrid = target as Control;
            if (dataGrid != null)
            {
                if ((e.NewValue != null) && (e.OldValue == null))
                {
                    dataGrid.MouseDoubleClick += MouseDoubleClickMethod;
                }
                else if ((e.NewValue == null) && (e.OldValue != null))
                {
                    dataGrid.MouseDoubleClick -= MouseDoubleClickMethod;
                }
            }
        }

        /// <summary>
        /// Runs for every double-click the control raises; a double-click with any button other
        /// than the left one returns before hit-testing.
        /// </summary>
        public static void MouseDoubleClickMethod(Object sender, MouseButtonEventArgs e)
        {
            // 判断是否左键点击  
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            Control dataGrid = sender as Control;
            if (dataGrid != null)
            {
                // 坐标 点击的坐标位置 
                Point point = e.GetPosition(dataGrid);

                // 获取鼠标点击的元素(如果获取SelectedItem 或者 SelectedIndex 需要点击row外得空白处，会出现选中的是上一条数据，所以不采用)
                HitTestResult hitTestResult = VisualTreeHelper.HitTest(dataGrid, point);
                // Hit-testing returns the deepest visual at the point. A double-click that lands
                // outside every DataGridRow finds no row, so no command runs and the event stays
                // unhandled for other handlers.
                var visualHit = hitTestResult?.VisualHit;
                // DataGridRowHeader这一行左边的行表头
                var dataGridRow = visualHit.FindVisualParent<DataGridRow>();
                if (dataGridRow != null)
                {
                    // 执行命令ICommand
                    ICommand command = dataGrid.GetValue(MouseDoubleClickCommandProperty) as ICommand;
                    // The parameter is the row's data item. The event is marked handled whenever a
                    // row was hit, even if no command runs.
                    if (command != null && command.CanExecute(dataGridRow.Item))
                    {
                        command.Execute(dataGridRow.Item);
                    }
                    e.Handled = true;
                }
            }
        }
    }
}
