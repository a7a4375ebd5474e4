/*
 * Picks one part of a comma-separated promotion flag text for the main screen, with the binding's
 * ConverterParameter choosing which part.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace SharedStructure.Converters
{
    /// <summary>
    /// 主界面宣传语Flag的转换类
    /// </summary>
    public class PromotionFlagConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// 转换方法
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string desc = value as string;
            var index = 0;
            if (parameter != null)
            {
                // The parameter must convert through Convert.ToInt32. Without it, the first part
                // is chosen.
                index = System.Convert.ToInt32(parameter);
            }
            //如果获取到的Flag不为空
            if (desc != null && !desc.Equals(string.Empty) && !desc.Trim().Equals(string.Empty))
            {
                //如果Flag中包含文字',',那么还要拆解
                if (desc.Contains(",") || desc.Contains("，"))
                {
                    string[] strs = null;
                    if (desc.Contains(","))
                    {
                        strs = desc.Split(',');
                    }
                    // When both ASCII and full-width commas appear, this second split replaces the
                    // first, so only full-width commas separate the parts.
                    if (desc.Contains("，"))
                    {
                        strs = desc.Split('，');
                    }
                    var l = strs.Length;
                    if (l == 1)
                    {
                        return strs[0];
                    }
                    else if (l >= 2)
                    {
                        // Indexes above 1 are clamped to 1, so only the first two parts can be
                        // returned: for a,b,c with parameter 5 the result is b.
                        if (index > 1)
                        {
                            index = 1;
                        }
                        return strs[index];
                    }
                    return desc;
                }
                else
                {
                    // Text with neither kind of comma is returned whole, whatever the parameter.
                    return desc;
                }
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 回转方法,暂未实现,因为暂时不用
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is not supported and always throws.
            throw new NotImplementedException();
        }
    }
}
