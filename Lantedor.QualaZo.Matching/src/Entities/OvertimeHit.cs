using System.Collections.Generic;
using System.Globalization;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Hit when an overtime violation is detected.
    /// </summary>
    public sealed class OvertimeHit : Hit
    {
        /// <summary>
        /// Vehicle that committed the overtime violation.
        /// </summary>
        public Vehicle InitialRead
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Indicates if the hit was a time limited permit hit.
        /// </summary>
        public bool IsTimeLimitedPermitHit
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Color of the overtime zone where the violation was committed.
        /// </summary>
        public int OvertimeColor
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OvertimeHit" /> class.
        /// </summary>
        /// <param name="firstRead">Vehicle that committed the overtime violation.</param>
        /// <param name="secondRead">Vehicle that committed the overtime violation.</param>
        /// <param name="overtimeZoneColor">Color of the overtime zone where the violation was committed.</param>
        /// <param name="isTimeLimitedPermitHit">Is the hit a time limited permit hit or not.</param>
        public OvertimeHit(Vehicle firstRead, Vehicle secondRead, int overtimeZoneColor, bool isTimeLimitedPermitHit)
            : base(secondRead, null)
        {
            InitialRead = firstRead;
            OvertimeColor = overtimeZoneColor;
            IsTimeLimitedPermitHit = isTimeLimitedPermitHit;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="OvertimeHit" /> class.
        /// </summary>
        /// <param name="firstRead">Vehicle that committed the overtime violation.</param>
        /// <param name="secondRead">Vehicle that committed the overtime violation.</param>
        /// <param name="overtimeZoneColor">Color of the overtime zone where the violation was committed.</param>
        public OvertimeHit(Vehicle firstRead, Vehicle secondRead, int overtimeZoneColor)
            : this(firstRead, secondRead, overtimeZoneColor, false)
        { }

        /// <summary>
        /// Convert the hit in its legacy format.
        /// </summary>
        /// <returns> Legacy hits containing the overtime violation.</returns>
        public override Common.Entities.Hit ToLegacyHit()
        {
            // The zone color is stored as lowercase hex using invariant culture, e.g. 255 becomes
            // "ff".
            var overtimeAttribute = new RecordAttribute("hitcolor", OvertimeColor.ToString("x", CultureInfo.InvariantCulture));
            var attributes = new List<RecordAttribute> { overtimeAttribute };

            // The initial read's plate number fills both plate fields; state and the next field
            // are left empty.
            var initialHitRecord = new HitRecord(InitialRead.PlateNumber, InitialRead.PlateNumber, string.Empty, string.Empty, attributes, HitType.Overtime);
            if (IsTimeLimitedPermitHit)
            {
                // PermitName is added only for time-limited permit hits.
                initialHitRecord.AddAttribute("PermitName", InitialRead.PermitName);
            }

            return ToLegacyHit(initialHitRecord);
        }
        
        /// <summary>
        /// Convert the hit in its legacy format.
        /// </summary>
        /// <param name="hitRecord">Hit record containing plate number, record attributes, etc.</param>
        /// <returns> Legacy hits containing the overtime violation.</returns>
        public Common.Entities.Hit ToLegacyHit(HitRecord hitRecord)
        {
            return new Common.Entities.Hit(Timestamp, InitialRead, hitRecord, Common.Enumerations.UserActionType.None, Read);
        }
    }
}
