using System;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Days of the year (month and day, any year) from a first day to a last day, both included;
    /// a range whose last day comes before its first runs over the new year. Empty covers the
    /// whole year.
    /// </summary>
    [Serializable]
    public struct YearValidityRange
    {
        public static readonly YearValidityRange Empty = new YearValidityRange();

        public YearValidityRange(int firstMonth, int firstDay, int lastMonth, int lastDay)
        {
            FirstMonth = firstMonth;
            FirstDay = firstDay;
            LastMonth = lastMonth;
            LastDay = lastDay;
        }

        public int FirstMonth { get; private set; }

        public int FirstDay { get; private set; }

        public int LastMonth { get; private set; }

        public int LastDay { get; private set; }

        public bool IsInside(DateTime dateTime)
        {
            if (this == Empty)
            {
                return true;
            }
            var day = dateTime.Month * 100 + dateTime.Day;
            var first = FirstMonth * 100 + FirstDay;
            var last = LastMonth * 100 + LastDay;
            return first <= last ? day >= first && day <= last : day >= first || day <= last;
        }

        public static bool operator ==(YearValidityRange a, YearValidityRange b)
        {
            return a.FirstMonth == b.FirstMonth && a.FirstDay == b.FirstDay && a.LastMonth == b.LastMonth && a.LastDay == b.LastDay;
        }

        public static bool operator !=(YearValidityRange a, YearValidityRange b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is YearValidityRange && this == (YearValidityRange)obj;
        }

        public override int GetHashCode()
        {
            return ((FirstMonth * 100 + FirstDay) * 10000) + LastMonth * 100 + LastDay;
        }
    }
}
