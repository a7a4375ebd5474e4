/*
 * Code-behind for a user control whose constructor only calls InitializeComponent to build its
 * XAML-defined content; the class declares no fields, handlers or other members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SharedStructure.Controls;
using Utilities.UiTreeHelper;
using HttpService.Models.Response;


namespace MainContent.Controls
{
    /// <summary>
    /// MultiSelectionControl.xaml 的交互逻辑
    /// </summary>
    public partial class MultiSelectionControl : UserControl
    {
        public MultiSelectionControl()
        {
            InitializeComponent();
        }
    }
}
