/*
 * Decodes a byte array bound in WPF into a BitmapImage for display; ConvertBack returns
 * UnsetValue, so the conversion runs one way only.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
namespace MultiCameraReadFuserViewer
{
    public class ImageStreamToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(System.Windows.Media.ImageSource))
                throw new Exception("Unexpected targetType.");
            // Values that are not byte arrays, including null, yield null, so the bound image
            // stays empty.
            if (!(value is byte[] buffer))
                return null;
            using (MemoryStream memoryStream = new MemoryStream(buffer))
            {
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // OnLoad decodes the whole stream during EndInit, which lets the memory stream be
                // disposed when the using block ends without losing the image.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => DependencyProperty.UnsetValue;
    }
}
