/*
 * Asynchronous object for a unit's disconnect, tagged with its own async type and identified by
 * the unit's Guid as text.
 */
using System;
using Lantedor.QualaZo.Common.Threading;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    public class PatrollerDisconnectEvent : IAsyncObj
    {
        #region IAsyncObj
        public AsyncType AsyncID
        {
            get
            {
                return AsyncType.AsyncPatrollerDisconnectEvent;
            }
        }

        public string Identifier
        {
            // Computed on each read, so it reflects any later change to UnitId.
            get { return this.UnitId.ToString(); }
        }
        #endregion IAsyncObj

        #region Properties
        public Guid UnitId { get; set; }
        #endregion Properties
    }
}
