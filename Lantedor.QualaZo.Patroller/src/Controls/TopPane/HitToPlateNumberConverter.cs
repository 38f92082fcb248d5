using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using System.Diagnostics.CodeAnalysis;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Entities;
using Hit = Lantedor.QualaZo.Common.Facades.Hit;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Converts hit to plate number.
    /// </summary>
    [ValueConversion(typeof(Hit), typeof(string))]
    internal sealed class HitToPlateNumberConverter : IValueConverter
    {
        #region IValueConverter implementors

        /// <summary>
        /// Do not call directly.
        /// Extracts the match plate from the hit or the first read if the match plate is empty or if its a
        /// wanted plate hit (to avoid displaying the list plate in the hit list).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Empty string if value is not a hit. Hit match plate otherwise with the wanted plate hit exception.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Wanted-plate hits, and hits with a blank match plate, show the plate of the first
            // read instead.
            if (value is Hit)
            {
                var hit = (Hit)value;

                // Wanted plate hits displays the list plate so we need to extract it from reads.
                if (hit.Type == HitType.WantedPlate || string.IsNullOrWhiteSpace(hit.MatchPlate))
                {
                    // When there are no reads, the match plate is returned even if it is null or
                    // blank.
                    if (hit.Reads.Any())
                        return hit.Reads[0].PlateNumber;
                }

                return hit.MatchPlate;
            }
            // Any value that is not a Hit, including null, shows as an empty string.
            return string.Empty;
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
