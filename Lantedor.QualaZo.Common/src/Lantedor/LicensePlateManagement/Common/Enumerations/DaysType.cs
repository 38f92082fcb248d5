using System;

namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Days of the week.
    /// </summary>
    [Flags]
    public enum DaysType
    {
        /// <summary>
        /// Never days.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Monday.
        /// </summary>
        Monday = 1,

        /// <summary>
        /// Tuesday.
        /// </summary>
        Tuesday = 2,

        /// <summary>
        /// Wednesday.
        /// </summary>
        Wednesday = 4,

        /// <summary>
        /// Thursday.
        /// </summary>
        Thrusday = 8,

        /// <summary>
        /// Friday.
        /// </summary>
        Friday = 16,

        /// <summary>
        /// Saturday.
        /// </summary>
        Saturday = 32,

        /// <summary>
        /// Sunday.
        /// </summary>
        Sunday = 64,

        /// <summary>
        /// All weekdays.
        /// </summary>
        Weekdays = 31,

        /// <summary>
        /// Weekend.
        /// </summary>
        Weekend = 96,

        /// <summary>
        /// All week days.
        /// </summary>
        Always = 127
    }
}
