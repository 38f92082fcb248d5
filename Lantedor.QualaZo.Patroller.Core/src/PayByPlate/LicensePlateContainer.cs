using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// Used to store license plate visual status.
    /// </summary>
    public class LicensePlateContainer
    {
        #region Fields

        /// <summary>
        /// Exactly one of these is set, depending on the constructor; the other stays null.
        /// </summary>
        private readonly Permit m_permit;
        private readonly Zone m_zone;

        #endregion

        #region Properties

        /// <summary>
        /// Gets either the Zone Unique ID (if not Permit) or the Permit UUID (if Permit).
        /// </summary>
        public Guid Id
        {
            get
            {
                // IsPermit selects the field that was actually set; reading the other would
                // dereference null.
                return !IsPermit ? m_zone.UniqueId : m_permit.UniqueId;
            }
        }

        /// <summary>
        /// Determines whether the status is a Permit.
        /// </summary>
        public bool IsPermit { get; private set; }

        /// <summary>
        /// The name of the Zone (if not Permit) or the Permit name (if Permit).
        /// </summary>
        public string Name
        {
            get
            {
                return !IsPermit ? m_zone.Name : m_permit.Name;
            }
        }

        /// <summary>
        /// The list of permits that are waiting on subsequent update.
        /// </summary>
        public List<string> PermitsWaitingOnUpdate { get; private set; }

        #endregion

        #region Constuctors

        /// <summary>
        /// A null permit is not rejected here; Id and Name would then throw when read.
        /// </summary>
        public LicensePlateContainer(Permit permit)
        {
            m_permit = permit;
            IsPermit = true;
            PermitsWaitingOnUpdate = new List<string>();
        }

        /// <summary>
        /// A null zone is not rejected here; Id and Name would then throw when read.
        /// </summary>
        public LicensePlateContainer(Zone zone)
        {
            m_zone = zone;
            IsPermit = false;
            PermitsWaitingOnUpdate = new List<string>();
        }

        #endregion
    }
}
