/*
 * Tracks which overtime zones contain the patroller's position and which one is selected as
 * current, on top of a PolygonsSelector. EvaluateCurrentOvertime loads the polygons of every
 * overtime zone into the selector and hands it a point. The selector's InPolygonsChanged callback
 * turns the polygons it reports into distinct zones, updates InOvertimes and, when the choice is
 * clear, sets CurrentOvertime. A write that changes CurrentOvertime updates the tire imaging
 * workflow, then raises ReadTypeUpdateRequested and OvertimeChanged. When the module is inactive,
 * most members return null, false or empty results, or do nothing.
 */
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Matching.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.State
{
    internal class OvertimeState : IOvertimeState, IReadTypeUpdate
    {
        #region Class Variables

        /// <summary>
        /// Guards m_currentOvertime only; InOvertimes and the selector are read and replaced
        /// without it.
        /// </summary>
        protected readonly object CurrentOvertimeSyncRoot = new object();

        private readonly PolygonsSelector m_polygonsSelector;
        /// <summary>
        /// May be null, in which case UpdateSamePosition leaves the same-position state alone.
        /// </summary>
        private readonly IZoneProvider m_zoneProvider;

        #endregion Class Variables

        #region Properties

        private Zone m_currentOvertime;
        public Zone CurrentOvertime
        {
            get
            {
                if (!IsModuleActive)
                {
                    return null;
                }

                lock (CurrentOvertimeSyncRoot)
                {
                    return m_currentOvertime;
                }
            }
            private set
            {
                if (!IsModuleActive)
                {
                    return;
                }

                Zone oldCurrentOvertime;
                Zone newCurrentOvertime;
                lock (CurrentOvertimeSyncRoot)
                {
                    // Runs before the no-change check, so the zone provider's same-position state
                    // is refreshed on every write, even when the zone stays the same.
                    UpdateSamePosition(value);

                    // Returns early only when the value is unchanged and not null; writing null
                    // over null falls through and still raises ReadTypeUpdateRequested and
                    // OvertimeChanged with both sides null.
                    if ((m_currentOvertime != null || value != null) && (m_currentOvertime == value))
                    {
                        return;//no change
                    }
                    UpdateTireImagingSelectedZone(value);
                    oldCurrentOvertime = m_currentOvertime;
                    newCurrentOvertime = value;

                    m_currentOvertime = value;
                }

                // The events are raised after the lock is released, so handlers do not run while
                // CurrentOvertimeSyncRoot is held, and other threads can read CurrentOvertime in
                // the meantime.
                RaiseReadTypeUpdate();

                OvertimeChanged?.Invoke(this, new ZoneChangedEventArgs(oldCurrentOvertime, newCurrentOvertime));
            }
        }

        /// <summary>
        /// Distinct zones from the selector's last report; it is replaced with a new list rather
        /// than modified, and emptied whenever autoselect toggles or a zone is forced.
        /// </summary>
        public List<Zone> InOvertimes { get; private set; }

        public bool IsAutoselectActive
        {
            get
            {
                // True only if the module is active, the selector's flag is on and at least one
                // overtime polygon exists; with no overtime polygons it reads false even after
                // being set to true.
                return IsModuleActive && m_polygonsSelector.IsAutoselectActive && GetPolygons().Any();
            }
            set
            {
                // If the selector raises IsAutoselectActiveChanged for this write,
                // OnIsAutoselectActiveChanged handles it and empties InOvertimes.
                m_polygonsSelector.IsAutoselectActive = value;
            }
        }

        public bool IsModuleActive { get; private set; }

        public ICollection<Zone> Overtimes
        {
            get
            {
                // Queried from ZoneManager on each read, so every call builds a new list of the
                // zones flagged as overtime.
                return IsModuleActive ? Matching.Entities.ZoneManager.This.Zones.Where(t => t.IsZoneOvertime).ToList() : new Collection<Zone>();
            }
        }

        #endregion Properties

        #region Events

        public event Action<bool> AutoSelectChanged;
        public event Action<IOvertimeState, IEnumerable<Zone>> InOvertimesChanged;
        public event EventHandler<ZoneChangedEventArgs> OvertimeChanged;
        public event EventHandler ReadTypeUpdateRequested;
        #endregion Events

        #region Constructor

        public OvertimeState(IZoneProvider zoneProvider)
        {
            m_zoneProvider = zoneProvider;

            m_polygonsSelector = new PolygonsSelector();
            m_polygonsSelector.InPolygonsChanged += OnInPolygonsChanged;
            m_polygonsSelector.IsAutoselectActiveChanged += OnIsAutoselectActiveChanged;

            //Initialize
            bool useOvertimeRules = QualazoServices.Get<IConfigurationService>().InstallationType.GetSubType().HasFlag(PatrollerSubType.OvertimeEnforcement);
            // True when either the restriction or the parking flag is set, or both.
            bool useParkingRules = (QualazoServices.Get<IConfigurationService>().InstallationType.GetSubType() & (PatrollerSubType.RestrictionEnforcement | PatrollerSubType.ParkingEnforcement)) != 0;

            InOvertimes = new List<Zone>();
            // Example: a subtype with OvertimeEnforcement alone activates the module when
            // SettingUseOvertime is anything but None; with None the module stays inactive
            // whatever the subtype.
            IsModuleActive = (useOvertimeRules || useParkingRules) && SettingsManager.SettingUseOvertime != OvertimeType.None;
            // Set after IsModuleActive so that any handler triggered by this write already sees
            // the final active flag.
            IsAutoselectActive = SettingsManager.SettingAutoSelectOvertime;
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Callback when polygons defining overtime entities are updated.
        /// </summary>
        /// <param name="sender">This <see cref="IOvertimeState"/>.</param>
        private void OnInPolygonsChanged(IPolygonsSelector sender)
        {
            var newInOvertimes = sender.InPolygons.Distinct(new NamedPolygon2D.PolygonsEqualityByUniqueOvertimeId())
                                 .Select(t => t.Zone).ToList();

            // Both lists are ordered by UniqueId before comparing, so only membership counts: a
            // previous [B, A] and a new [A, B] are equal and nothing is raised.
            if (newInOvertimes.OrderBy(t => t.UniqueId).SequenceEqual(InOvertimes.OrderBy(t => t.UniqueId), new OvertimeEqualityByUniqueId()))
            {
                return; //The list is the same
            }

            InOvertimes = newInOvertimes;
            // An empty list clears the selection; exactly one zone is selected through
            // ResolveConflict; with several, the current zone is kept if it is still among them,
            // and no new one is chosen.
            if (InOvertimes.Any() == false)
            {
                CurrentOvertime = null;
            }
            else if (InOvertimes.Count == 1)
            {
                // ResolveConflict sets CurrentOvertime only if an active reported polygon of that
                // zone exists; otherwise the current zone stays as it was.
                ResolveConflict(InOvertimes.FirstOrDefault());
            }
            else
            {
                // If the current overtime is no longer in list of current available overtimes, we need to clear current overtime.
                if (CurrentOvertime != null && InOvertimes.All(t => t.UniqueId != CurrentOvertime.UniqueId))
                {
                    CurrentOvertime = null;
                }
            }

            SendInOvertimesChanged(this, InOvertimes);
        }

        private void OnIsAutoselectActiveChanged(bool isAutoselectActive)
        {
            // Turning autoselect on drops any selection; turning it off keeps CurrentOvertime.
            if (isAutoselectActive)
            {
                CurrentOvertime = null;
            }

            // With InOvertimes empty, the next evaluation that reports any zone counts as a
            // change, so the list is rebuilt and announced again.
            InOvertimes = new List<Zone>();

            InvokeIsAutoselectActiveChanged(isAutoselectActive);
            SendInOvertimesChanged(this, InOvertimes);
        }

        #endregion Private Methods

        #region Methods

        /// <inheritdoc cref="IOvertimeState.EvaluateCurrentOvertime"/>
        public void EvaluateCurrentOvertime(Geometry.Point2D point2D)
        {
            if (!IsModuleActive)
            {
                return;
            }

            // The polygons are reloaded on every call, so zones added or removed in ZoneManager
            // take effect at the next evaluation.
            m_polygonsSelector.Polygons = GetPolygons();
            m_polygonsSelector.EvaluateCurrentPolygon(point2D);
        }

        /// <inheritdoc cref="IOvertimeState.ForceCurrentOvertime"/>
        public void ForceCurrentOvertime(Zone value)
        {
            if (!IsModuleActive)
            {
                return;
            }

            // The chosen zone is set first; then the selector is forced to no polygon and
            // InOvertimes is emptied, so the next evaluation that reports polygons is treated as a
            // change.
            CurrentOvertime = value;
            m_polygonsSelector.ForceCurrentPolygon(null);
            InOvertimes = new List<Zone>();
            SendInOvertimesChanged(this, InOvertimes);
        }

        /// <inheritdoc cref="IOvertimeState.GetPolygons"/>
        public IEnumerable<NamedPolygon2D> GetPolygons()
        {
            if (!IsModuleActive)
            {
                return new List<NamedPolygon2D>();
            }

            ICollection<NamedPolygon2D> overtimes = new List<NamedPolygon2D>();
            // Each overtime zone pulls all polygons with its UniqueId, so a zone with three
            // polygons adds three entries; polygons with no zone are skipped.
            foreach (Zone ot in Overtimes)
            {
                Guid overtimeId = ot.UniqueId;
                IEnumerable<NamedPolygon2D> polygons = Matching.Entities.ZoneManager.This.Polygons.Where(p => p.Zone != null && p.Zone.UniqueId == overtimeId);
                foreach (NamedPolygon2D polygon in polygons)
                {
                    overtimes.Add(polygon);
                }
            }
            return overtimes;
        }

        /// <inheritdoc cref="IOvertimeState.GetSortedOvertimes"/>
        public ICollection<Zone> GetSortedOvertimes()
        {
            if (!IsModuleActive)
            {
                return new List<Zone>();
            }

            List<Zone> sortedOvertimes = new List<Zone>();
            List<NamedPolygon2D> sortedPolygons = m_polygonsSelector.GetSortedPolygons();
            foreach (Zone overtime in Overtimes)
            {
                // Takes the first polygon of this zone from the selector's sorted list; a zone
                // with none gets NaN below.
                NamedPolygon2D polygon = sortedPolygons.FirstOrDefault(t => t.Zone.UniqueId == overtime.UniqueId);
                // The distance is written onto the Zone object itself, so every holder of the same
                // zone sees the new value.
                overtime.DistanceFromPatroller = polygon != null ? polygon.DistanceFromPatroller : double.NaN;
                sortedOvertimes.Add(overtime);
            }
            sortedOvertimes.Sort(new DistanceFromPatrollerComparer());
            return sortedOvertimes;
        }

        /// <inheritdoc cref="IOvertimeState.InvokeIsAutoselectActiveChanged"/>
        public void InvokeIsAutoselectActiveChanged(bool isAutoselectActive)
        {
            AutoSelectChanged?.Invoke(isAutoselectActive);
        }

        /// <inheritdoc cref="IOvertimeState.ResolveConflict"/>
        public void ResolveConflict(Zone overtime)
        {
            if (!IsModuleActive)
            {
                return;
            }

            // We may have an exception here if many distinct areas overlapping (this should not be allowed by the GUI).
            var selectedPolygon = m_polygonsSelector.InPolygons.FirstOrDefault(t => t.Zone != null && t.IsActive() && t.Zone.UniqueId == overtime.UniqueId);
            // Only a reported polygon that is active and belongs to the given zone is used; if
            // none matches, neither the selector nor CurrentOvertime changes.
            if (selectedPolygon != null)
            {
                m_polygonsSelector.ResolveConflict(selectedPolygon);
                CurrentOvertime = selectedPolygon.Zone;
            }
        }

        private static void UpdateTireImagingSelectedZone(IHaveDistanceFromPatroller newOvertimeZone)
        {
            var iMobileAssetAdapter = QualazoServices.Get<IProviderProvider>().ImmAdapter;
            // Nothing is updated when there is no adapter or it has no tire imaging workflow.
            if (iMobileAssetAdapter?.TireImagingWorkflow == null)
            {
                return;
            }

            iMobileAssetAdapter.TireImagingWorkflow.SetIsOvertimeSelected(newOvertimeZone != null);
            // A null zone clears the selected flag and sets the name to empty.
            iMobileAssetAdapter.TireImagingWorkflow.SelectedZoneName = newOvertimeZone != null ? newOvertimeZone.Name : string.Empty;
        }

        #endregion Methods

        #region Internal functions

        private void RaiseReadTypeUpdate()
        {
            ReadTypeUpdateRequested?.Invoke(this, EventArgs.Empty);
        }

        public class OvertimeEqualityByUniqueId : IEqualityComparer<Zone>
        {
            public bool Equals(Zone x, Zone y)
            {
                // Any null argument compares unequal, even two nulls, while GetHashCode maps null
                // to 0.
                if (x == null || y == null)
                    return false;

                return x.UniqueId == y.UniqueId;
            }

            public int GetHashCode(Zone obj)
            {
                return obj?.UniqueId.GetHashCode() ?? 0;
            }
        }

        private void SendInOvertimesChanged(OvertimeState sender, IEnumerable<Zone> inOvertimes)
        {
            InOvertimesChanged?.Invoke(sender, inOvertimes);
        }

        private void UpdateSamePosition(Zone newOvertimeZone)
        {
            if (m_zoneProvider == null)
            {
                return;
            }
            // Clearing the selection resets the provider's same-position flag; otherwise the
            // provider recomputes it from the zone's name.
            if (newOvertimeZone == null)
            {
                m_zoneProvider.IsSamePositionParallelZone = false;
                return;
            }
            m_zoneProvider.UpdateSamePositionVariable(newOvertimeZone.Name);
        }
        #endregion Internal functions
    }
}
