/*
 * Dependency object exposing SN, an int array property. Its registered default is one array
 * instance, { 1, 2, 3, 4, 5 }, shared by every HomePageLayout that never sets SN.
 */
using System.Windows;

namespace SharedStructure.Models
{
    public class HomePageLayout:DependencyObject
    {
        public HomePageLayout()
        {}

        public int[] SN
        {
            get
            {
                return (int[])GetValue(SNProperty);
            }
            set
            {
                SetValue(SNProperty, value);
            }
        }

        public static readonly DependencyProperty SNProperty =
            DependencyProperty.Register("SN", typeof(int[]), typeof(HomePageLayout),
                new PropertyMetadata(new int[] { 1, 2, 3, 4, 5 }));
    }
    
}
