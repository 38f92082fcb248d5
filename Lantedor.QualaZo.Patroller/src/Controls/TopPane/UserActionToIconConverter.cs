using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Lantedor.QualaZo.Resource.Images;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Converts hit user action to icon.
    /// </summary>
    [ValueConversion(typeof(HitUserAction), typeof(FrameworkElement))]
    internal sealed class UserActionToIconConverter : IValueConverter
    {
        #region IValueConverter implementors

        /// <summary>
        /// Do not call directly.
        /// Extracts the image source based on user action state.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>An icon based on the user action.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Assigned, Confirmed and Rejected have icons. Any other action, or a value that
            // is not a HitUserAction, returns null, so no icon is shown.
            if (value is HitUserAction)
            {
                var UderAction = (HitUserAction)value;
                switch (UderAction)
                {
                    case HitUserAction.Assigned:
                        return ImageProvider.GetImageSource(PatrollerImage.Assigned);
                    case HitUserAction.Confirmed:
                        return ImageProvider.GetImageSource(PatrollerImage.Confirmed);
                    case HitUserAction.Rejected:
                        return ImageProvider.GetImageSource(PatrollerImage.Rejected);
                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Do not call directly.
        /// Not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
