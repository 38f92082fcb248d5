using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Resource.Images;

namespace Lantedor.QualaZo.Patroller.Common.Converters
{
    /// <summary>
    /// Gets an image source representing a hit type. 
    /// For ex: colored tray icon, clock, etc.
    /// </summary>
    [ValueConversion(typeof(HitType), typeof(ImageSource))]
    public class HitTypeToImageConverter : IValueConverter
    {
        /// <summary>
        /// Converts a HitType to its associated image.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed null or a value of any other type falls through and yields null, so no image
            // is shown.
            if (value is HitType)
            {
                switch ((HitType)value)
                {
                    case HitType.Hotlist:
                        return ImageProvider.GetImageSource(LargeImage.TrayIconRed16);
                    case HitType.Overtime:
                        return ImageProvider.GetImageSource(LargeImage.OverTimer16);
                    case HitType.Permit:
                    // Both permit kinds share the green tray icon; only the text converter tells
                    // them apart.
                    case HitType.SharedPermit: // Virtual Permit rendering is identical to a normal Permit
                        return ImageProvider.GetImageSource(LargeImage.TrayIconGreen16);
                }
            }

            // Hit types with no case here have no icon.
            return null;
        }

        /// <summary>
        /// Not supported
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
