/*
 * Category view code-behind that only loads its XAML layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using SharedStructure;

namespace MainContent.View
{
    public partial class CategoryView
    {
        public CategoryView()
        {
            InitializeComponent();
        }
    }
}
