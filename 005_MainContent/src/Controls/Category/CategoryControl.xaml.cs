/*
 * Control code-behind whose constructor only builds the control from its XAML.
 */
namespace MainContent.Controls.Category
{
    /// <summary>
    /// 专辑分类选择
    /// </summary>
    public partial class CategoryControl
    {
        public CategoryControl()
        {
            InitializeComponent();
        }
    }
}
