using Lantedor.QualaZo.Common.Services;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Unit provider built from the configuration stored in the database: the patroller settings
    /// unit, which it provides as its unit, and the policing settings unit.
    /// </summary>
    public sealed class UnitProvider : IUnitProvider
    {
        public UnitProvider(Unit patrollerUnit, Unit policingUnit)
        {
            Unit = patrollerUnit;
            PolicingUnit = policingUnit;
        }

        /// <inheritdoc/>
        public Unit Unit { get; }

        /// <summary>
        /// Gets the policing settings unit.
        /// </summary>
        public Unit PolicingUnit { get; }
    }
}
