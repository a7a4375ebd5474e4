/*
 * Notification view code-behind that only loads its XAML layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SharedStructure;

namespace MainContent.View
{
    public partial class NotificationView
    {
        public NotificationView()
        {
            InitializeComponent();
        }
    }
}
