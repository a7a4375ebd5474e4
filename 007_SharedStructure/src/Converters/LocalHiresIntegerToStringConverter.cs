/*
 * Builds the count caption under the disk page from three counts and a selector value, all
 * supplied by a four-value multi-binding.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SharedStructure.Converters
{
    /// <summary>
    /// 硬盘页面显示下方总数统计
    /// </summary>
    public class LocalHiresIntegerToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other number of values, or a selector outside 0 to 2, falls through to an empty
            // string. All four values must be boxed ints or the casts throw.
            if (values != null && values.Length == 4)
            {
                int hardDiskCount= (int)values[0];
                int hardDiskCDCount = (int)values[1];
                int hardDiskSongCount = (int)values[2];
                int flag = (int)values[3];
                if (flag == 0)
                {
                    // Selector 0 shows the first count, so a count of 3 gives 共3张. Selectors 1 and
                    // 2 use the second and third counts with their own units.
                    return "共" + hardDiskCount + "张";
                }
                else if (flag == 1)
                {
                    return "共" + hardDiskCDCount + "个";
                }
                else if (flag == 2)
                {
                    return "共" + hardDiskSongCount + "首";
                }
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
