using System;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Dilution-of-precision values for a GPS fix, with a coarse quality grade.
    /// </summary>
    public class NavDoP
    {
        /// <summary>
        /// Default instance
        /// </summary>
        public static readonly NavDoP Default = new NavDoP();

        /// <summary>
        /// Get the quality of a specific dop measurement
        /// </summary>
        public static DopQuality GetQuality(double dopValue)
        {
            // Every boundary value belongs to the better class because the checks run in order,
            // e.g. 2 is Excellent and 5 is Good; NaN fails every test and is Poor.
            if (dopValue <= 1)
                return DopQuality.Ideal;

            if (dopValue >= 1 && dopValue <= 2)
                return DopQuality.Excellent;

            if (dopValue >= 2 && dopValue <= 5)
                return DopQuality.Good;

            if (dopValue >= 5 && dopValue <= 10)
                return DopQuality.Moderate;

            if (dopValue >= 10 && dopValue <= 20)
                return DopQuality.Fair;

            return DopQuality.Poor;
        }

        /// <summary>
        /// Return true if this is the standard DoP values for this class.
        /// </summary>
        public bool IsDefault
        {
            // NavDoP does not override Equals, so this is reference equality: only the Default
            // instance itself reports true, never a clone with zero values.
            get { return Equals(Default); }
        }

        /// <summary>
        /// GDOP
        /// </summary>
        public double GeometricDop { get; set; }

        /// <summary>
        /// PDOP
        /// </summary>
        public double PositionDop { get; set; }

        /// <summary>
        /// TDOP
        /// </summary>
        public double TimeDop { get; set; }

        /// <summary>
        /// VDOP
        /// </summary>
        public double VerticalDop { get; set; }

        /// <summary>
        /// HDOP
        /// </summary>
        public double HorizontalDop { get; set; }

        /// <summary>
        /// NDOP
        /// </summary>
        public double NorthingDop { get; set; }

        /// <summary>
        /// EDOP
        /// </summary>
        public double EastingDop { get; set; }

        /// <summary>
        /// Clone this instance
        /// </summary>
        public NavDoP Clone()
        {
            NavDoP navDoP = new NavDoP
            {
                GeometricDop = GeometricDop,
                PositionDop = PositionDop,
                TimeDop = TimeDop,
                VerticalDop = VerticalDop,
                HorizontalDop = HorizontalDop,
                NorthingDop = NorthingDop,
                EastingDop = EastingDop
            };

            return navDoP;
        }

        /// <summary>
        /// Enum representing the Dop quality range of values
        /// </summary>
        public enum DopQuality
        {
            Ideal,
            Excellent,
            Good,
            Moderate,
            Fair,
            Poor
        }

        /// <summary>
        /// To string
        /// </summary>
        public override string ToString()
        {
            // Uses the current culture, so decimal separators vary by machine; the field order
            // here is what a parser of this text must expect.
            return GeometricDop.ToString("N2") + " " +
                   PositionDop.ToString("N2") + " " +
                   TimeDop.ToString("N2") + " " +
                   VerticalDop.ToString("N2") + " " +
                   HorizontalDop.ToString("N2") + " " +
                   NorthingDop.ToString("N2") + " " +
                   EastingDop.ToString("N2");
        }
    }
}
