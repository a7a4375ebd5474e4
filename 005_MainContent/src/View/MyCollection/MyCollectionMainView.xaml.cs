/*
 * Code-behind for a XAML user control; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace MainContent.View.MyCollection
{
    /// <summary>
    /// MyCollectionMainView.xaml 的交互逻辑
    /// </summary>
    public partial class MyCollectionMainView : UserControl
    {
        public MyCollectionMainView()
        {
            InitializeComponent();
        }
    }
}
