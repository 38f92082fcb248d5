/*
 * Stores a validated daily time window as two times of day and answers whether a given time falls
 * inside it. The constructor enforces all bounds once, so every other member can rely on both
 * times lying in 0:00–24:00 and on equal times meaning 00:00–00:00. Equality and hashing use only
 * the start and stop times. IsInside handles the whole-day case and windows that cross midnight,
 * and IsInsideStrict reuses it after excluding the two endpoints.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Immutable value used to represent a daily time range (start and stop times of a day).
    /// A range of [00:00-00:00] represents the whole day.
    /// </summary>
    [Serializable]
    public struct Hours
    {
        /// <summary>
        /// Gets the start.
        /// </summary>
        /// <value>The start.</value>
        public TimeSpan Start
        {
            get { return m_start; }
        }

        /// <summary>
        /// Gets the stop.
        /// </summary>
        /// <value>The stop.</value>
        public TimeSpan Stop
        {
            get { return m_stop; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance represents a time 
        /// that occurs 24 hours a day.
        /// </summary>
        /// <value><c>true</c> if 24 hrs.; otherwise, <c>false</c>.</value>
        public bool AllDay
        {
            // True exactly when both times are zero, including for a default value.
            get { return m_start == TimeSpan.Zero && m_stop == TimeSpan.Zero; }
        }

        /// <summary>
        /// A [00:00-00:00] representation of hour
        /// </summary>
        public static readonly Hours Empty = new Hours(TimeSpan.Zero, TimeSpan.Zero);

        /// <summary>
        /// These are readonly and assigned once in the constructor, so a copied value can never
        /// drift out of its validated range.
        /// </summary>
        readonly TimeSpan m_start;
        readonly TimeSpan m_stop;
        readonly bool m_allDay;

        /// <summary>
        /// Initializes a new instance of the <see cref="Hours"/> struct.
        /// </summary>
        /// <param name="pStart">The start time.</param>
        /// <param name="pStop">The stop time.</param>
        public Hours(TimeSpan pStart, TimeSpan pStop)
        {
            // The range is inclusive at both ends, so 24:00 is accepted; for example, 22:00–24:00
            // is a valid window that ends exactly at midnight.
            if (pStart < TimeSpan.Zero || pStart > TimeSpan.FromDays(1))
                throw new ArgumentOutOfRangeException("pStart", "Hours must be set between 0:00 and 24:00.");

            if (pStop < TimeSpan.Zero || pStop > TimeSpan.FromDays(1))
                throw new ArgumentOutOfRangeException("pStop", "Hours must be set between 0:00 and 24:00.");

            // Equal bounds are allowed only as 00:00–00:00, the whole-day form, so a window like
            // 08:00–08:00 is rejected rather than read as empty or full.
            if (pStart == pStop && pStart != TimeSpan.Zero)
                throw new ArgumentException("Start / Stop cannot have the same values.", "pStop");

            m_start = pStart;
            m_stop = pStop;
            // Because of the check above, equal times can only both be zero here, so this is true
            // just for the whole-day window.
            m_allDay = m_start.Equals(m_stop) && pStart == TimeSpan.Zero;
        }

        /// <summary>
        /// Convenient function to use when programmatically creating hours.
        /// </summary>
        /// <returns></returns>
        public static Hours FromHours(double pStart, double pStop)
        {
            // Fractional hours become minutes, so 8.5 and 17.25 give 08:30–17:15. Values outside
            // 0–24 are rejected by the constructor.
            return new Hours(TimeSpan.FromHours(pStart), TimeSpan.FromHours(pStop));
        }

        #region Operators

        /// <summary>
        /// Operator implementation for not equal.
        /// </summary>
        /// <param name="pA">Left-hand side.</param>
        /// <param name="pB">Right-hand side.</param>
        /// <returns><c>true</c> if left-hand side is not equal right-hand side.</returns>
        [DebuggerHidden]
        public static bool operator !=(Hours pA, Hours pB)
        {
            return !(pA.Equals(pB));
        }

        /// <summary>
        /// Operator implementation for equal.
        /// </summary>
        /// <param name="pA">Left-hand side.</param>
        /// <param name="pB">Right-hand side.</param>
        /// <returns><c>true</c> if left-hand side equal right-hand side.</returns>
        [DebuggerHidden]
        public static bool operator ==(Hours pA, Hours pB)
        {
            return pA.Equals(pB);
        }

        /// <summary>
        /// Determines whether the given object is equal to this instance.
        /// </summary>
        /// <param name="obj">Object to compare for equality.</param>
        /// <returns>True if objects are equal.</returns>
        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            // A null or boxed value of another type fails this test and returns false.
            if (!(obj is Hours))
                return false;

            return Equals((Hours)obj);
        }

        [DebuggerHidden]
        public bool Equals(Hours pObject)
        {
            // Only the two times are compared. The all-day flag is derived from them, so comparing
            // it too would add nothing for constructed values.
            if (Start != pObject.Start)
                return false;
            if (Stop != pObject.Stop)
                return false;
            return true;
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // The XOR keeps equal values hashing alike. 08:00–17:00 and 17:00–08:00 share a hash
            // but still compare unequal through Equals.
            return Start.GetHashCode() ^ Stop.GetHashCode();
        }

        #endregion Operators

        /// <summary>
        /// Given a time, returns a value indicating whether said time lies
        /// between this object's start and end time. Note that inclusivity is applied to the range.
        /// </summary>
        /// <param name="pTime">The time to check for inclusivity.</param>
        /// <returns><b>True</b> if the given time is contained within this object's time range, inclusive of the bounding values;
        /// otherwise, <b>false</b>.</returns>
        public bool IsInside(TimeSpan pTime)
        {
            // Special case: if everything is zeroed, then we can assume that the time type object accounts
            // for the full 24 hour time range.
            if (Start == TimeSpan.Zero && Stop == TimeSpan.Zero)
                return true;

            // If the start time value is greater than the stop time value, the range wraps around midnight.
            if (Start > Stop)
            {
                // For 22:00–06:00, 23:00 and 05:00 both pass, while 12:00 fails both tests. Both
                // endpoints count as inside.
                return pTime >= Start || pTime <= Stop;
            }
            // Otherwise, the given time must lie between start and stop, inclusive.
            if (pTime >= Start && pTime <= Stop)
                return true;

            // This is reached only for non-wrapping windows when the time lies before the start or
            // after the stop.
            return false;
        }

        /// <summary>
        /// Given a time, returns a value indicating whether said time lies
        /// between this object's start and end time. This function is the same as IsInside(time) except that it will ignore
        /// times that are strictly the start and stop values.
        /// </summary>
        /// <param name="pTime">The time to check for inclusivity.</param>
        /// <returns><b>True</b> if the given time is contained within this object's time range, excluding the time range's endpoints; 
        /// otherwise, <b>false</b>.</returns>
        public bool IsInsideStrict(TimeSpan pTime)
        {
            // For the whole-day window, midnight equals both bounds, so it is rejected here before
            // the whole-day rule in IsInside is reached.
            if (pTime == Start || pTime == Stop)
                return false;
            return IsInside(pTime);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // The whole-day window prints under the name of the static Empty field instead of as
            // times.
            if (Start == TimeSpan.Zero && Stop == TimeSpan.Zero)
                return "Hours.Empty";
            // Only hours and minutes are written, with invariant culture, so 8:30 to 17:05 prints
            // as 08:30-17:05 and any seconds are dropped.
            return string.Format(
                CultureInfo.InvariantCulture, 
                "{0:00}:{1:00}-{2:00}:{3:00}",
                (int)Start.TotalHours, Start.Minutes, (int)Stop.TotalHours, Stop.Minutes);
        }
    }
}
