using System;
using System.Globalization;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Common.Converters
{
    /// <summary>
    /// Gets a string representing a hit type. 
    /// For ex: Hotlist vs Overtime or VirtualPermit vs Permit
    /// </summary>
    [ValueConversion(typeof(HitType), typeof(string))]
    public class HitTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts a HitType to its associated string.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a HitType, or a HitType with no case below, shows as an empty
            // label rather than null.
            if (value is HitType)
            {
                switch ((HitType)value)
                {
                    case HitType.Hotlist:
                        return Language.STE_LABEL_HOTLIST_HIT;
                    case HitType.Overtime:
                        return Language.STE_LABEL_OVERTIME_HIT;
                    case HitType.Permit:
                        return Language.STE_LABEL_PERMIT_HIT;
                    case HitType.SharedPermit:
                        // VirtualPermit is labelled as a shared permit.
                        return Language.STE_LABEL_SHARED_PERMIT_HIT;
                }
            }

            return string.Empty;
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
