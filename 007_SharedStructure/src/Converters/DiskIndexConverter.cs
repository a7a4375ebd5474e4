/*
 * Returns a disc's type label, but blanks it when the disc before it in the same list has the same
 * type, so a run of equal types shows its label only once.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SharedStructure.Converters
{
    /// <summary>
    /// 返回硬盘标志中所属当前硬盘信息的转换类
    /// </summary>
    public class DiskIndexConverter : IMultiValueConverter
    {
        /// <param name="values">第一个值为diskName,第二个值为diskList</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            dynamic diskName = values[0];
            dynamic diskList = values[1];

            string len = (string)diskName.type;
            int index = diskList.IndexOf(diskName);
            // The first disc has no predecessor, so it always keeps its label: for types A, A, B
            // the results are A, empty, B.
            if (index != 0)
            {
                if(diskList[index-1].type==len)
                {
                    len = "";
                }
            }
            return len;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
