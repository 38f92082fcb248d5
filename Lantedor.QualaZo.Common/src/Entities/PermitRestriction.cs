using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Permit restriction
    /// </summary>
    [Serializable]
    public sealed class PermitRestriction : ICloneable
    {
        /// <summary>
        /// Represents the reserved hotlists that means "All permits except the rule zone permit",
        /// </summary>
        public const string ReservedAllPermits = "[AllPermits]";

        /// <summary>
        /// Represents the reserved hotlists that means "Everyone".
        /// </summary>
        public const string ReservedEveryone = "[Everyone]";

        /// <summary>
        /// Represents the reserved hotlists that means "Everyone but permit".
        /// </summary>
        public const string ReservedNoPermit = "[NoPermit]";

        /// <summary>
        /// Gets or sets days
        /// </summary>
        public DaysType Days { get; set; } = DaysType.Always;

        /// <summary>
        /// Gets or sets hours
        /// </summary>
        public Hours Hours { get; set; } = Hours.Empty;

        /// <summary>
        /// Gets the name
        /// </summary>
        public Collection<string> Names { get; } = new Collection<string>();

        /// <summary>
        /// Gets or sets the year validity range
        /// </summary>
        public YearValidityRange YearValidityRange { get; set; } = YearValidityRange.Empty;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public PermitRestriction()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public PermitRestriction(IEnumerable<string> collection)
            : this(collection, Hours.Empty)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public PermitRestriction(IEnumerable<string> collection, Hours hours)
        {
            foreach (string name in collection)
            {
                Names.Add(name);
            }

            Hours = hours;
        }

        /// <summary>
        /// Overrides ICloneable.Clone.
        /// </summary>
        public object Clone()
        {
            // The initializer already sets these values, so the assignments after the loop repeat
            // them without changing the result.
            var restriction = new PermitRestriction
            {
                Hours = Hours,
                Days = Days,
                YearValidityRange = YearValidityRange,
            };

            foreach (string name in Names)
            {
                restriction.Names.Add(name);
            }

            restriction.Hours = Hours;
            restriction.Days = Days;
            restriction.YearValidityRange = YearValidityRange;
            return restriction;
        }

        /// <summary>
        /// Check if the list of permit names contains the AllPermits resvered permit name.
        /// </summary>
        public bool ContainsReservedAllPermitsPermit()
        {
            return Names.Contains(ReservedAllPermits);
        }

        /// <summary>
        /// Check if the list of permit names contains the Everyone resvered permit name.
        /// </summary>
        public bool ContainsReservedEveryonePermit()
        {
            return Names.Contains(ReservedEveryone);
        }

        /// <summary>
        /// Check if the list of permit names contains the NoPermit resvered permit name.
        /// </summary>
        public bool ContainsReservedNoPermitPermit()
        {
            return Names.Contains(ReservedNoPermit);
        }

        /// <summary>
        /// Tells if restriction is active for the given date time.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        public bool IsActive(DateTime dateTime)
        {
            // Checks run from coarsest to finest; all three must pass.
            if (!YearValidityRange.IsInside(dateTime))
                return false;

            if (!DaysTypeValidation.IsValid(Days, dateTime))
                return false;

            if (!Hours.IsInside(dateTime.TimeOfDay))
                return false;

            return true;
        }

        /// <summary>
        /// Determine if a string refers to the reserved name AllPermits
        /// </summary>
        public static bool IsReservedAllPermits(string permitName)
        {
            // Case-insensitive here, while the Contains checks above and RefersToPermit compare
            // exactly, so "[allpermits]" passes this test but not those.
            return string.Equals(permitName, ReservedAllPermits, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Determine if a string refers to the reserved name Everyone
        /// </summary>
        public static bool IsReservedEveryone(string permitName)
        {
            return string.Equals(permitName, ReservedEveryone, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Determine if a string refers to the reserved name NoPermit
        /// </summary>
        public static bool IsReservedNoPermit(string permitName)
        {
            return string.Equals(permitName, ReservedNoPermit, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Version of the function RefersToPermit without accessing to the Matcher Hal API.
        /// </summary>
        public bool RefersToPermit(string permitName)
        {
            switch (permitName)
            {
                case ReservedAllPermits:
                    // True when any name is either not reserved or exactly [AllPermits]; names
                    // starting with '[' are treated as reserved. An empty name throws on n[0].
                    return Names.Where(n => n[0] != ReservedAllPermits[0] || n == ReservedAllPermits).FirstOrDefault() != null;

                // The other reserved values fall through to the normal name loop, so they match
                // only through an [AllPermits] entry.
                case ReservedEveryone:
                case ReservedNoPermit:
                    break;
            }

            foreach (string name in Names)
            {
                switch (name)
                {
                    case ReservedAllPermits:
                        // [AllPermits] in the list matches every permit name passed in.
                        return true;

                    // [Everyone] and [NoPermit] never count as referring to a named permit.
                    case ReservedEveryone:
                    case ReservedNoPermit:
                        break;

                    default:
                        if (name == permitName)
                            return true;

                        break;
                }
            }

            return false;
        }
    }
}
