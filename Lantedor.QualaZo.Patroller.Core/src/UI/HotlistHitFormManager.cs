/*
 * Buffers hits arriving from the providers: hotlist hits in a lock-protected list that drops a
 * vehicle's hits when the vehicle expires, and permit hits in a second list. A hotlist hit is
 * refused when its vehicle has already expired. It is auto-rejected when the configured number of
 * waiting hits of its priority is already buffered. The first buffered hit points the inherited
 * Hits list at the matching buffer, so resolution in the base class removes entries straight from
 * it. The constructor registers the instance with the event hubs.
 */
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.LicensePlateManagement.Common.Xml;

namespace Lantedor.QualaZo.Patroller.Core.UI
{
    /// <summary>
    /// This class creates and implements the interface by which the Main Panel communicates with the data providers (Hotlist Provider).
    /// It uses Hotlist Provider that provides hit information.
    /// </summary>
    public sealed class HotlistHitFormManager : HitFormManager
    {
        /// <summary>
        /// Every access to this list in this class locks on the list itself.
        /// </summary>
        private readonly List<Hit> m_hotlistHits = new List<Hit>();   // Viewable hotlist hits
        private readonly List<Hit> m_permitHits = new List<Hit>(); // Viewable permit hits

        /// <summary>
        /// Default constructor
        /// </summary>
        public HotlistHitFormManager()
        {
            InitializeAll();
        }

        /// <summary>
        /// Add the hit to the list.
        /// <returns>False if reader is busy or the read should be rejected.</returns>
        /// </summary>
        public bool AddHitToList(Hit pHit)
        {
            switch (pHit.HitType)
            {
                case HitType.Hotlist:
                    {
                        if (pHit.Vehicle.IsExpired)
                            return false;
                        // Removing the handler first leaves exactly one subscription, even when
                        // the same vehicle is added again.
                        pHit.Vehicle.Expired -= OnVehicleExpired; //Make sure we don't attach the handler twice.
                        pHit.Vehicle.Expired += OnVehicleExpired;
                        // Only the first patroller-specific settings entry is consulted.
                        PatrollerSpecificSettingsXml patrollerSettings = QualazoServices.Get<IConfigurationService>().ServerSideSettings.PatrollerSpecificSettings[0];
                        // Patroller has reached a strike count for this priority, auto-reject everything else until the queue is empty
                        bool rejectHit;
                        lock (m_hotlistHits)
                        {
                            rejectHit = patrollerSettings.AckBufferRejectCount > 0
                                && patrollerSettings.AckBufferRejectPriority.Contains(pHit.HitRecord.HitPriority)
                                && patrollerSettings.AckBufferRejectCount <= m_hotlistHits.Count(bufferedHit => bufferedHit.HitRecord.HitPriority == pHit.HitRecord.HitPriority);
                            if (!rejectHit)
                                m_hotlistHits.Add(pHit);
                        }
                        if (rejectHit)
                        {
                            // Example: the count is 3, this priority is listed, and three hits of
                            // the same priority are already buffered. A fourth is marked Reject
                            // and announced instead of buffered, until expiry, resolution or Reset
                            // brings the count below 3. A count of 0 turns the rule off.
                            pHit.UserAction = UserActionType.Reject;
                            OnHitChanged(new HitChangedEventArgs(pHit, false));
                            return false;
                        }

                        return true;
                    }

                case HitType.Permit:
                    // Permit hits are buffered without an expiry check and without an expiry
                    // handler.
                    m_permitHits.Add(pHit);
                    return true;
            }
            // Any other hit type is neither buffered nor announced.
            return false;
        }

        /// <summary>
        /// Remove expired vehicle from the list to prevent them from being redisplayed.
        /// </summary>
        private void OnVehicleExpired(object sender, System.EventArgs e)
        {
            var vehicle = sender as Vehicle;
            if (vehicle == null)
                return;

            // Remove the handler
            vehicle.Expired -= OnVehicleExpired;

            // Removes every buffered hit of that vehicle, matched by VehicleId, so none of them is
            // displayed again.
            lock (m_hotlistHits)
                m_hotlistHits.RemoveAll(h => h.Vehicle.VehicleId == vehicle.VehicleId);
        }

        /// <summary>
        /// Get a list of all hotlist hit.
        /// </summary>
        public List<Hit> GetHotlistHits()
        {
            // Returns a copy taken under the lock, so callers can enumerate it while hits are
            // being added or are expiring.
            lock (m_hotlistHits)
                return new List<Hit>(m_hotlistHits);
        }

        /// <summary>
        /// Event implementation to listen to the provider's event.
        /// </summary>
        /// <param name="source"><see cref="IHitProvider"/> that raised the event. Can be either hotlist or permit.</param>
        /// <param name="e"><see cref="HitChangedEventArgs"/> that contains the details about the event.</param>
        public override void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
        {
            if (source == this) //We shouldn't receive events from ourselves
            {
                return;
            }

            // Hits is redirected only while it still points at some other list. Once it refers to
            // a buffer it stays there, even when later hits are of the other type.
            if (AddHitToList(e.Hit) && Hits != m_hotlistHits && Hits != m_permitHits)
            {
                //Update hits count if a new hit was accepted. Showing hit if newly added hit is still displayed
                Hits = e.Hit.HitType == HitType.Hotlist ? m_hotlistHits : m_permitHits;
            }
        }

        /// <summary>
        /// Reset Hits Form Manager
        /// </summary>
        public override void Reset()
        {
            lock (m_hotlistHits)
                m_hotlistHits.Clear();
            // Hits keeps referring to these same list objects, so it reads as empty after a reset.
            m_permitHits.Clear();
        }
    }
}
