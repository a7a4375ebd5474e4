using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SharedStructure.Converters
{
    /// <summary>
    /// 字符串转换类
    /// </summary>
    public class StringFormatConverter : DependencyObject,IValueConverter
    {
        /// <summary>
        /// 转换格式大小
        /// </summary>
        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        /// <summary>
        /// 默认转换结果
        /// </summary>
        public string DefaultString
        {
            get { return (string)GetValue(DefaultStringProperty); }
            set { SetValue(DefaultStringProperty, value); }
        }

        /// <summary>
        /// Registered as a dependency property so XAML can set or bind it; it defaults to "".
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat"
                               , typeof(string)
                               , typeof(StringFormatConverter)
                               , new PropertyMetadata(""));

        /// <summary>
        /// Also a dependency property defaulting to "", so null input shows nothing unless a
        /// default is set.
        /// </summary>
        public static readonly DependencyProperty DefaultStringProperty = DependencyProperty.Register("DefaultString"
                              , typeof(string)
                              , typeof(StringFormatConverter)
                              , new PropertyMetadata(""));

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
            // Null input, or a ToString that returns null, shows DefaultString instead of the
            // template.
            if (value == null)
            {
                return this.DefaultString;
            }
            String result = value.ToString();

            if (result == null)
            {
                return this.DefaultString;
            }

            // The template comes from the binding's ConverterParameter, else from StringFormat. With
            // neither set, the value's text is shown unchanged.
            string format = parameter as string ?? (string.IsNullOrEmpty(StringFormat) ? null : StringFormat);
            if (format == null)
            {
                return result;
            }

            // This is plain text replacement rather than string.Format. Only the literal "{0}" is
            // filled and other braces stay as written, so "共{0}首" with 12 gives "共12首".
            return format.Replace("{0}", result);
        }

        /// <summary>
        /// 回转方法,暂不实现,因为用不到
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
