using System;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Overtime details
    /// </summary>
    [Serializable]
    public sealed class Overtime : ICloneable
    {
        private CarPosition m_carPosition;
        private DaysType m_days = DaysType.Always;
        private EnforcementType m_enforcementZone;
        private TimeSpan m_gracePeriod;
        /// <summary>
        /// Defaults to Hours.Empty, which the code treats as start equal to stop, i.e. active all
        /// day.
        /// </summary>
        private Hours m_hours = Hours.Empty;
        private TimeSpan m_timeLimit;
        private string m_timeLimitFormat;

        /// <summary>
        /// Car position
        /// </summary>
        public CarPosition CarPosition
        {
            get
            {
                return m_carPosition;
            }
            set
            {
                m_carPosition = value;
            }
        }

        /// <summary>
        /// Days of the week for which this overtime applies
        /// </summary>
        public DaysType Days
        {
            get
            {
                return m_days;
            }
            set
            {
                m_days = value;
            }
        }

        /// <summary>
        /// Enforcement type
        /// </summary>
        public EnforcementType EnforcementZone
        {
            get
            {
                return m_enforcementZone;
            }

            set
            {
                m_enforcementZone = value;
            }
        }

        /// <summary>
        /// Grace Period
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Grace period can't be negative.</exception>
        public TimeSpan GracePeriod
        {
            get
            {
                return m_gracePeriod;
            }

            set
            {
                // Zero is allowed, meaning no grace period.
                if (value < TimeSpan.Zero)
                    throw new ArgumentOutOfRangeException("value", "Grace Period Cannot be negative");

                m_gracePeriod = value;
            }
        }

        /// <summary>
        /// Hours during which this overtime applies
        /// </summary>
        public Hours Hours
        {
            get
            {
                return m_hours;
            }
            set
            {
                m_hours = value;
            }
        }

        /// <summary>
        /// Check whether zone is active all day
        /// </summary>
        public bool IsActiveAllDay
        {
            // True whenever start equals stop, e.g. 00:00 to 00:00 or 08:00 to 08:00, not only for
            // Hours.Empty.
            get { return Hours.Start - Hours.Stop == TimeSpan.Zero; }
        }

        /// <summary>
        /// Time limit itemName
        /// </summary>
        /// <exception cref="ArgumentException">Time limit must be greater than 0.</exception>
        public TimeSpan TimeLimit
        {
            get
            {
                return m_timeLimit;
            }

            set
            {
                // Zero is rejected, but the parameterless constructor leaves the limit at zero
                // until it is set.
                if (value <= TimeSpan.Zero)
                    throw new ArgumentOutOfRangeException("value", "TimeLimit must be greater than 0");

                m_timeLimit = value;
            }
        }

        /// <summary>
        /// Time limit format
        /// </summary>
        public string TimeLimitFormat
        {
            get
            {
                return m_timeLimitFormat;
            }

            set
            {
                m_timeLimitFormat = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Overtime()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="timeLimit">Time limit for the overtime</param>
        /// <param name="gracePeriod">Gratce period</param>
        public Overtime(TimeSpan timeLimit, TimeSpan gracePeriod)
        {
            TimeLimit = timeLimit;
            GracePeriod = gracePeriod;
        }

        /// <summary>
        /// Overrides ICloneable.Clone
        /// </summary>
        public object Clone()
        {
            // Writes fields directly to skip the setter checks, so a zero TimeLimit from the
            // parameterless constructor clones without throwing.
            return new Overtime
            {
                m_timeLimit = m_timeLimit,
                m_gracePeriod = m_gracePeriod,
                m_enforcementZone = m_enforcementZone,
                CarPosition = m_carPosition,
                m_hours = m_hours,
                m_days = m_days,
                m_timeLimitFormat = m_timeLimitFormat
            };
        }

        /// <summary>
        /// Gets the start time of the overtime cycle which is either the start time of the overtime or the last occurrence
        /// of the start time value.
        /// </summary>
        /// <remarks>
        /// Example with normal overtime.  Hours are 8am to 6pm.
        ///   the start time of the overtime cycle for a timestamp at 9am is 8am today.
        /// </remarks>
        /// <returns>The date time value or null if not valid.</returns>
        public DateTime? GetStartTimeOfOvertimeCycle(DateTime timestamp)
        {
            // Returns DateTime.MinValue for one endless cycle, null when the timestamp falls
            // outside the active days or hours.
            bool isActiveAllDay = this.IsActiveAllDay;
            bool isDaysTypeAlwaysValid = Days == DaysType.Always;

            // Edge case when zone is actived all day, every day.
            if (isActiveAllDay && isDaysTypeAlwaysValid)
            {
                // There is only one infinite cycle.
                return DateTime.MinValue;
            }

            if (!IsValid(timestamp))
            {
                return null;
            }

            // For hours 08:00 to 18:00 and 09:00 the result is 08:00 the same day.
            if (!isActiveAllDay)
            {// Zone not active all day

                // Can happen where the overtime duration is less than 24 hours because stop time is before start time.
                // Example:start time = 22:00, stop time = 6:00
                if (this.Hours.Start > this.Hours.Stop)
                {
                    // the start time of the overtime cycle is in the same date time as the timestamp.
                    if (timestamp.TimeOfDay > this.Hours.Stop)
                    {
                        // For overnight hours 22:00 to 06:00, a timestamp at 23:00 gives 22:00 the
                        // same day, while 03:00 gives 22:00 the previous day.
                        return timestamp.Date.Add(this.Hours.Start);
                    }
                    else // the start time of the overtime cycle is in the day before 
                    {
                        return timestamp.Date.Add(this.Hours.Start).Subtract(TimeSpan.FromDays(1));
                    }
                }
                else
                {
                    // the start time of the overtime cycle is in the day min of the range.
                    return timestamp.Date.Add(this.Hours.Start);
                }
            }
            else
            {// Zone active all day, but not every day. Need to find the overtime cycle limiting date time.
                // Walks back day by day while the days are valid; e.g. weekday-only hours on
                // Wednesday return Monday at 00:00. Terminates because days is not Always, so some
                // day is invalid.
                DateTime startOfOvertimeCycle = timestamp.Date;

                do
                {
                    startOfOvertimeCycle = startOfOvertimeCycle.AddDays(-1);
                }
                while (IsValid(startOfOvertimeCycle));

                // Return the start of the overtime cycle of the most recent period.
                return startOfOvertimeCycle.AddDays(1);
            }
        }
        /// <summary>
        /// Checks if the specified date is valid based on the restriction.
        /// </summary>
        /// <returns>
        /// True if the specified date is valid, false otherwise.
        /// </returns>
        public bool IsValid(DateTime date)
        {
            // Both the day of week and time of day must pass.
            return DaysTypeValidation.IsValid(m_days, date) && m_hours.IsInside(date.TimeOfDay);
        }
    }
}
