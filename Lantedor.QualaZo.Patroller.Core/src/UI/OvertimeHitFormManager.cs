/*
 * Filters hit notifications down to BadState and Overtime hits and prepares the unresolved ones
 * for display. When overtime hits are not auto-enforced, it keeps a locked list of unresolved
 * overtime hits keyed by their two plates. A new unresolved hit sharing a plate with a listed one
 * is rejected through ResolveHit unless its type auto-accepts, and a listed hit leaves the list
 * once it comes back resolved. Unresolved hits then get image-free vehicle copies, and BadState
 * hits get their earlier read from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core.UI
{
    internal sealed class OvertimeHitFormManager : HitFormManager
    {
        private readonly List<OvertimeHitPlate> m_overtimePendingHit = new List<OvertimeHitPlate>();

        #region Public

        /// <summary>
        /// Initializes a new instance of the <see cref="OvertimeHitFormManager"/> class.
        /// </summary>
        public OvertimeHitFormManager()
        {
            InitializeAll();
        }

        /// <summary>
        /// Handles the hit event.
        /// </summary>
        /// <param name="source">The IHitProvider that is sending the notification.</param>
        /// <param name="e">The HitChangedEventArgs object containing the event data.</param>
        public override void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
        {
            if (e == null || IsNull(e.Hit))
            {
                return;
            }

            if (e.Hit.HitType != HitType.BadState && e.Hit.HitType != HitType.Overtime)
            {
                return;
            }

            // Hits are ignored while a user provider exists but nobody is logged in. Without a
            // user provider they are processed.
            if (Provider.UserProvider != null && Provider.UserProvider.User == null)
            {
                return;
            }

            //Overtime hits batch management case (check if the current hit is not already process or is actually just update to process).
            if (e.Hit.HitType == HitType.Overtime && !SettingsManager.SettingAutoEnforceOvertimeHit)
            {
                OvertimeHitPlate foundHit;
                lock (m_overtimePendingHit)
                {
                    foundHit = m_overtimePendingHit.FirstOrDefault(t => t.Equals(e.Hit));
                    // Only an unresolved hit with no plate in common opens a new entry. The lookup
                    // and the insert share one lock, so two matching hits cannot both be added.
                    if (foundHit == null && e.Hit.UserAction == UserActionType.None)
                    {
                        //Add hit so the 'batch' does not become open for eternity.
                        m_overtimePendingHit.Add(new OvertimeHitPlate(e.Hit));
                    }
                }

                if (foundHit != null)
                {
                    // Same hit coming back updated: once it is resolved (accepted, enforced, not enforced
                    // or rejected), its entry is freed so later hits for those plates are accepted.
                    if (foundHit.HitGuid == e.Hit.HitId)
                    {
                        if (e.Hit.UserAction == UserActionType.Accepted ||
                            e.Hit.UserAction == UserActionType.Enforced ||
                            e.Hit.UserAction == UserActionType.NotEnforced ||
                            e.Hit.UserAction == UserActionType.Reject)
                        {
                            lock (m_overtimePendingHit)
                            {
                                m_overtimePendingHit.Remove(foundHit);
                            }
                        }
                        // The same hit arriving again still unresolved also returns here, so it is
                        // not processed a second time.
                        return;
                    }

                    // This is a different hit sharing a plate. An unresolved one is rejected
                    // unless its type auto-accepts, in which case it goes on to the image handling
                    // without being listed. A resolved one goes on and stops at the user-action
                    // check.
                    if (e.Hit.UserAction == UserActionType.None && !SettingsManager.IsAutoAcceptingHit(e.Hit.HitType))
                    {
                        MessageManager.This.PostInfo("OvertimeHitFormManager", $"Hit rejected because unresolved hits collection already contains hit with same overtime record. MatchPlate={e.Hit.HitRecord?.MatchPlateNumber ?? string.Empty}");
                        ResolveHit(e.Hit, UserActionType.Reject);
                        return;
                    }
                }
            }

            if (e.Hit.UserAction != UserActionType.None)
            {
                return;
            }

            // The new Vehicle is built from the original with both images cleared and replaces the
            // hit's reference. The initializer sets the copy, not the original.
            e.Hit.Vehicle = new Vehicle(e.Hit.Vehicle)
            {
                LprImage = null,
                ContextImage = null
            };

            if (e.Hit.HitType == HitType.BadState)
            {
                var hitAttributes = e.Hit.HitRecord.Attributes.GetAttributes();

                var basePlateId = string.Empty;
                // If several attributes are named VehicleRead, the last one wins.
                foreach (var t in hitAttributes)
                {
                    if (t.Key == "VehicleRead")
                    {
                        basePlateId = t.Value;
                    }
                }

                if (!string.IsNullOrEmpty(basePlateId))
                {
                    // The attribute value must parse as a Guid. When no read is found, or the
                    // attribute is missing, VehicleOvertime stays as it arrived.
                    var basePlateRead = Provider.DatabaseProvider.ReadVehicle(new Guid(basePlateId));
                    if (basePlateRead != null)
                    {
                        e.Hit.VehicleOvertime = new Vehicle(basePlateRead)
                        {
                            LprImage = null,
                            ContextImage = null
                        };
                        return;
                    }
                }
            }
            else
            {
                // Overtime hits get the same image-free copy, with State copied over from the
                // original.
                e.Hit.VehicleOvertime = new Vehicle(e.Hit.VehicleOvertime)
                {
                    LprImage = null,
                    ContextImage = null,
                    State = e.Hit.VehicleOvertime.State
                };
            }
        }

        public override void Reset()
        {
            // Clearing the list stops earlier unresolved entries from blocking later hits with the
            // same plates.
            lock (m_overtimePendingHit)
            {
                m_overtimePendingHit.Clear();
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Holds both plates and the id of one listed hit. The constructor needs hit.Vehicle and
        /// hit.VehicleOvertime to be set, which is why it is built only for overtime hits.
        /// </summary>
        private class OvertimeHitPlate
        {
            public Guid HitGuid { get; private set; }

            private string Plate1 { get; set; }

            private string Plate2 { get; set; }

            public OvertimeHitPlate(Hit hit)
            {
                Plate2 = hit.VehicleOvertime.PlateNumber;
                HitGuid = hit.HitId;
                Plate1 = hit.Vehicle.PlateNumber;
            }

            public bool Equals(Hit hit)
            {
                if (hit == null)
                {
                    return false;
                }

                var plate1 = hit.Vehicle.PlateNumber;
                var plate2 = hit.VehicleOvertime.PlateNumber;
                // Matches when any stored plate equals either plate of the hit. For example,
                // stored ABC and XYZ match a hit with plates XYZ and DEF through Plate2 == plate1.
                // The lookup above calls this overload, not object.Equals.
                return Plate1 == plate1 || Plate1 == plate2 || Plate2 == plate1 || Plate2 == plate2;
            }
        }

        #endregion
    }
}
