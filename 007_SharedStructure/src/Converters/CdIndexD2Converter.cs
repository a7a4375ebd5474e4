/*
 * Gives a disc's position as two digits by finding its name in the track list of the collection
 * entry whose type matches the requested view type.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SharedStructure.Converters
{
    /// <summary>
    /// 显示CD的序号转换类
    /// </summary>
    public class CdIndexD2Converter : IMultiValueConverter
    {
        /// <summary>
        /// 第一个值为CD的名称,
        /// 第二个值为读取CD的显示的类型,比如播放界面还是硬盘界面
        /// 第三个值为CD的Musiclist集合
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            dynamic diskName = values[0];
            dynamic type = values[1];
            dynamic diskList = values[2];
            int index = 0;
            // No loop stops early, so the last entry of a matching type sets the index. With no
            // match, index stays 0 and the text is 01.
            foreach (var item in diskList)
            {
                if (item.type == type)
                {
                    index = item.musiclist.IndexOf(diskName);
                }
            }
            // Adds one for one-based display and pads to two digits, so index 4 gives 05.
            return string.Format("{0:D2}", index + 1);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
