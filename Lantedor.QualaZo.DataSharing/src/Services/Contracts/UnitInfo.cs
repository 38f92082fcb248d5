/*
 * Converts a patrol unit to a serializable record of its id, name, color and patroller type, and
 * back. VehicleInfo stores this record as JSON in the hide_SourceUnit attribute, and
 * VehicleConverter reads it from there.
 */
using System.Drawing;
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Unit information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    internal sealed class UnitInfo
    {
        #region Properties

        /// <summary>
        /// Color is kept as a 32-bit ARGB value. A null unit is sent as Color.Empty.ToArgb(), which
        /// is 0.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int Color { get; set; }

        [DataMember(IsRequired = true)]
        public string Name { get; set; }

        [DataMember(IsRequired = true)]
        public int PatrollerType { get; set; }

        [DataMember(IsRequired = true)]
        public System.Guid UnitId { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// Converts a Unit object to this class.
        /// </summary>
        /// <param name="unit">The unit object.</param>
        /// <returns></returns>
        public static UnitInfo BuildFromUnit(Unit unit)
        {
            if (unit == null)
            {
                return new UnitInfo
                {
                    Color = System.Drawing.Color.Empty.ToArgb(),
                    Name = string.Empty,
                    PatrollerType = (int)PatrollerSubType.None,
                    UnitId = System.Guid.Empty
                };
            }

            return new UnitInfo
            {
                Color = unit.Color.ToArgb(),
                Name = unit.Name,
                PatrollerType = (int)unit.PatrollerType,
                UnitId = unit.UnitId
            };
        }

        /// <summary>
        /// Converts this class to a Unit object.
        /// </summary>
        /// <returns></returns>
        public Unit ToUnit()
        {

            // Always returns a Unit, even for the null placeholder whose id is Guid.Empty. ARGB 0
            // comes back from FromArgb as transparent black, which does not compare equal to
            // Color.Empty.
            return new Unit(UnitId, Name, System.Drawing.Color.FromArgb(Color), (PatrollerSubType)PatrollerType);
        }

        #endregion
    }
}
