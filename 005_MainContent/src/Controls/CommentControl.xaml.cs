/*
 * Code-behind for a user control that adds no logic of its own: the constructor only loads the
 * XAML-defined content through InitializeComponent, and no handlers or state are declared here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SharedStructure;
using static SharedStructure.CommonData.Sessions;
using SharedStructure.ModelBase;
using HttpService;
using HttpService.Models;
using HttpService.Models.Response;
using MainContent.Utils;

namespace MainContent.Controls
{
    /// <summary>
    /// CommentControl.xaml 的交互逻辑
    /// </summary>
    public partial class CommentControl : UserControl
    {
        public CommentControl()
        {
            InitializeComponent();
        }
    }
}
