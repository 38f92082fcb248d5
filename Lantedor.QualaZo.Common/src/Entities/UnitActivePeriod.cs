using System;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Class that represents a unit active period.
    /// </summary>
    [Serializable]
    public sealed class UnitActivePeriod
    {
        #region Fields

        /// <summary>
        /// The start time.
        /// </summary>
        private readonly DateTime m_startTime;

        /// <summary>
        /// The stop time.
        /// </summary>
        private readonly DateTime? m_stopTime;

        /// <summary>
        /// The unit.
        /// </summary>
        private readonly Unit m_unit;

        /// <summary>
        /// The active period unit id.
        /// </summary>
        private Guid m_unitActivePeriodId;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime
        {
            get
            {
                return m_startTime;
            }
        }

        /// <summary>
        /// Gets the stop time.
        /// </summary>
        /// <value>The stop time.</value>
        public DateTime? StopTime
        {
            get
            {
                // A null stop time marks a period with no recorded end.
                return m_stopTime;
            }
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public Unit Unit
        {
            get
            {
                return m_unit;
            }
        }

        /// <summary>
        /// Gets the active period unit id.
        /// </summary>
        /// <value>The active period unit id.</value>
        public Guid UnitActivePeriodId
        {
            get
            {
                return m_unitActivePeriodId;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitActivePeriod"/> class.
        /// </summary>
        /// <param name="pUnitActivePeriodId">The unit active period id.</param>
        /// <param name="pUnit">The unit.</param>
        /// <param name="pStartTime">The start time.</param>
        /// <param name="pStopTime">The stop time.</param>
        public UnitActivePeriod(Guid pUnitActivePeriodId, Unit pUnit, DateTime pStartTime, DateTime? pStopTime)
        {
            // Nothing checks that the stop time comes after the start time, that the unit is
            // non-null, or which DateTime kind is used.
            m_unitActivePeriodId = pUnitActivePeriodId;
            m_unit = pUnit;
            m_startTime = pStartTime;
            m_stopTime = pStopTime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitActivePeriod"/> class.
        /// </summary>
        /// <param name="pUnit">The unit.</param>
        /// <param name="pStartTime">The start time.</param>
        /// <param name="pStopTime">The stop time.</param>
        public UnitActivePeriod(Unit pUnit, DateTime pStartTime, DateTime? pStopTime)
            : this(Guid.NewGuid(), pUnit, pStartTime, pStopTime)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="pObject">The object to compare with the current object.</param>
        /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
        public override bool Equals(object pObject)
        {
            UnitActivePeriod anotherPeriod = pObject as UnitActivePeriod;
            // Compares the period id only; unit and times play no part, so the same unit over the
            // same span can appear as distinct periods.
            return null != anotherPeriod && m_unitActivePeriodId.Equals(anotherPeriod.m_unitActivePeriodId);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>The hash code of the current <see cref="Object"/>.</returns>
        public override int GetHashCode()
        {
            // Based only on the id, which is set once in the constructor, so the hash is stable
            // for the object's lifetime.
            return m_unitActivePeriodId.GetHashCode();
        }

        #endregion
    }
}
