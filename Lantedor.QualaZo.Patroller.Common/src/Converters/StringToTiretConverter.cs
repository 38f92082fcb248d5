using System;
using System.Globalization;
using System.Windows.Data;

namespace Lantedor.QualaZo.Patroller.Common.Converters
{
    /// <summary>
    /// Shows a dash ("tiret") in place of an empty text, so a label never appears blank.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class StringToTiretConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // null, a non-string value and "" all show as "-".
            var text = value as string;
            return string.IsNullOrEmpty(text) ? "-" : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
