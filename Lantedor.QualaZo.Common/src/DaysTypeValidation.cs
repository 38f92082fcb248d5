/*
 * Decides whether a date falls on one of the weekdays selected in a DaysType value. It maps the
 * date's DayOfWeek to its DaysType member and masks that member against the selection.
 */
using System;
using Lantedor.LicensePlateManagement.Common.Enumerations;

// ReSharper disable CheckNamespace
namespace Lantedor.QualaZo.Common
// ReSharper restore CheckNamespace
{
    public static class DaysTypeValidation
    {
        /// <summary>
        /// Returns true if DayType agrees with the date passed in parameter.
        /// </summary>
        ///<param name="pDays">DayType to use for validation.</param>
        ///<param name="pDate">Date against which the DayType will be checked.</param>
        public static bool IsValid(DaysType pDays, DateTime pDate)
        {
            var daysType = ToDaysType(pDate);

            // Always accepts every date before any bit test.
            if (DaysType.Always == pDays) return true;

            // The day's bit must be set in the selection. Example: pDays = Monday | Friday on a
            // Friday gives Friday & pDays = Friday, so true; on a Tuesday the mask is 0, so false.
            return (daysType & pDays) == daysType;
        }

        ///<summary>
        /// Returns the DaysType associated to the specified day of week.
        ///</summary>
        ///<param name="pDate">Date to convert.</param>
        ///<returns></returns>
        public static DaysType ToDaysType(DateTime pDate)
        {
            // Reads the date's DayOfWeek as given, with no time-zone conversion, so callers must
            // pass the date in the zone the schedule refers to.
            switch (pDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return DaysType.Monday;
                case DayOfWeek.Tuesday:
                    return DaysType.Tuesday;
                case DayOfWeek.Wednesday:
                    return DaysType.Wednesday;
                case DayOfWeek.Thursday:
                    return DaysType.Thrusday;
                case DayOfWeek.Friday:
                    return DaysType.Friday;
                case DayOfWeek.Saturday:
                    return DaysType.Saturday;
                // DayOfWeek has seven values, so the default branch is reached only for Sunday.
                default:
                    return DaysType.Sunday;
            }
        }
    }
}
