using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Common.Converters
{
    /// <summary>
    /// Converts an int ARGB to a SolidColorBrush.
    /// </summary>
    public class IntArgbToSolidColorBrushConverter : IValueConverter
    {
        #region Public Properties
        
        /// <summary>
        /// Gets or Sets the Opacity
        /// </summary>
        public double Opacity
        {
            get
            {
                return m_opacity;
            }
            set
            {
                m_opacity = value;
            }
        }
        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Converts an int value to a SolidColorBrush
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for null or for any boxed type other than int. On little-endian
            // hardware byte 0 is the lowest byte, so 0xFF336699 gives A=FF, R=33, G=66, B=99.
            byte[] colorAsBytes = BitConverter.GetBytes((int)value);
            Color resultColor = Color.FromArgb(colorAsBytes[3], colorAsBytes[2], colorAsBytes[1], colorAsBytes[0]);
            var solidColorBrush = new SolidColorBrush(resultColor);
            // Brush opacity multiplies the colour's own alpha, so alpha 0x80 with Opacity 0.5
            // draws at about a quarter strength.
            solidColorBrush.Opacity = Opacity;
            return solidColorBrush;
        }

        /// <summary>
        /// Unsupported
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
        #endregion

        /// <summary>
        /// Defaults to fully opaque so the colour's alpha alone decides transparency.
        /// </summary>
        private double m_opacity = 1.0;
    }
}
