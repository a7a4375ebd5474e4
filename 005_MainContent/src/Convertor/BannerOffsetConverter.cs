using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace MainContent.Convertor
{
    /// <summary>
    /// 顶部Banner轮播: shows the banner list turned by the home page's Offset. Offset moves by one
    /// from 0.5, so its whole part is how far the list has turned: 1.5 puts the first banner last,
    /// -0.5 puts the last banner first.
    /// </summary>
    public class BannerOffsetConverter : IMultiValueConverter
    {
        /// <param name="values">第一个值为Banner集合,第二个值为Offset</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var banners = (values[0] as IEnumerable)?.Cast<object>().ToList();
            if (banners == null || banners.Count == 0 || !(values[1] is double offset))
            {
                return banners;
            }
            int turn = ((int)Math.Floor(offset) % banners.Count + banners.Count) % banners.Count;
            return banners.Skip(turn).Concat(banners.Take(turn)).ToList();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
