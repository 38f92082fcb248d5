/*
 * Holds a start and end date pair that cannot change after construction, because both setters are
 * private and only the constructor assigns them.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    /// <summary>
    /// Date interval
    /// </summary>
    public sealed class DateInterval
    {
        #region Public properties

        /// <summary>
        /// Date interval start date
        /// </summary>
        public DateTime FromDate { get; private set; }

        /// <summary>
        /// Date interval end date
        /// </summary>
        public DateTime ToDate { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Constructs a date interval
        /// </summary>
        /// <param name="fromDate">Date interval start date</param>
        /// <param name="toDate">Date interval end date</param>
        public DateInterval(DateTime fromDate, DateTime toDate)
        {
            // The order is not checked, so a start later than the end is stored as given.
            FromDate = fromDate;
            ToDate = toDate;
        }

        #endregion
    }
}
