using System;
using System.Globalization;
using System.Windows.Data;
using Lantedor.QualaZo.Resource.Images;
namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Converts the filtered state into the image of the search button.
    /// </summary>
    internal sealed class IsFilteredToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Returns the clear image when data is filtered, the search image otherwise.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-bool or null value, such as before the binding resolves, shows the search
            // image.
            if (value is bool isFiltered)
            {
                return ImageProvider.GetImageSource(isFiltered ? MediumImage.ClearSearch : MediumImage.Search);
            }
            return ImageProvider.GetImageSource(MediumImage.Search);
        }

        /// <summary>
        /// Conversion back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The image is display only, so the binding must be one-way.
            throw new NotSupportedException();
        }
    }
}
