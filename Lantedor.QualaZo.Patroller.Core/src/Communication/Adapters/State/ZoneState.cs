/*
 * Holds the zone state for enforcement: which permit or overtime polygons are active, which ones
 * the vehicle is inside and which one is current. Location updates go to an owned
 * PolygonsSelector. Its change event copies the selector's choice into CurrentPolygon, whose
 * setter updates the zone provider's same-position variable and the tire imaging overtime
 * selection, then raises PolygonChanged and a read-type update. Every public operation does
 * nothing, or returns empty or null, when the module is inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.State
{
    internal class ZoneState : IZoneState, IReadTypeUpdate
    {
        public NamedPolygon2D CurrentPolygon
        {
            get
            {
                if (!IsModuleActive)
                    return null;

                lock (Lock)
                {
                    return m_currentPolygon;
                }
            }

            // Runs on every assignment, even an unchanged one, so ReadTypeUpdateRequested fires
            // each time.
            private set
            {
                if (!IsModuleActive)
                    return;

                NamedPolygon2D previousPolygon;
                lock (Lock)
                {
                    // Toggle the script trigger variable
                    if (m_zoneProvider != null)
                    {
                        if (value == null)
                        {
                            // Clearing the polygon resets the same-position flag; a new non-null
                            // polygon updates it by zone name, and reassigning the same polygon
                            // leaves it alone.
                            m_zoneProvider.IsSamePositionParallelZone = false;
                        }
                        else if (m_currentPolygon != value)
                        {
                            m_zoneProvider.UpdateSamePositionVariable(value.Zone.Name);
                        }
                    }

                    previousPolygon = m_currentPolygon;
                    m_currentPolygon = value;
                    var service = Common.ServiceProvider.QualazoServices.TryGet<IImmAdapter>();
                    if (service?.TireImagingWorkflow != null)
                    {
                        // The overtime flag is always refreshed, but the selected zone name is
                        // only overwritten when an overtime zone becomes current, so a previous
                        // name stays after clearing.
                        service.TireImagingWorkflow.SetIsOvertimeSelected(m_currentPolygon != null && m_currentPolygon.Zone.IsZoneOvertime);

                        if (m_currentPolygon != null && m_currentPolygon.Zone.IsZoneOvertime)
                            service.TireImagingWorkflow.SelectedZoneName = m_currentPolygon.Zone.Name;
                    }
                }

                // Raised outside the lock when the polygon changes, and also when null is assigned
                // while it was already null.
                if (previousPolygon == null && value == null || previousPolygon != m_currentPolygon)
                    PolygonChanged?.Invoke(this, new PolygonChangedEventArgs(previousPolygon, m_currentPolygon));

                RaiseReadTypeUpdate();
            }
        }

        public List<NamedPolygon2D> InPolygons
        {
            get
            {
                if (!IsModuleActive)
                    return new List<NamedPolygon2D>();

                return m_polygonsSelector.InPolygons;
            }
        }

        public bool IsAutoselectActive
        {
            get
            {
                // Also requires at least one activated polygon, which the selector alone does not
                // check.
                return IsModuleActive && m_polygonsSelector.IsAutoselectActive && GetPolygons().Any();
            }
            set
            {
                m_polygonsSelector.IsAutoselectActive = value;
            }
        }

        public bool IsModuleActive { get; private set; }

        private PolygonsSelector m_polygonsSelector;
        private IZoneProvider m_zoneProvider;
        private NamedPolygon2D m_currentPolygon;
        protected readonly object Lock = new object();

        public ZoneState(IZoneProvider zoneProvider)
        {
            m_polygonsSelector = new PolygonsSelector();
            // Subscribed before IsAutoselectActive is assigned below, so the initial setting's
            // change is already forwarded to AutoSelectChanged.
            m_polygonsSelector.InPolygonsChanged += OnInPolygonsChanged;
            m_polygonsSelector.IsAutoselectActiveChanged += OnIsAutoselectActiveChanged;

            var isEnforcementSequenceMode = Common.ServiceProvider.QualazoServices.Get<IConfigurationService>().InstallationType.IsUniversityMode();
            m_zoneProvider = zoneProvider;

            // Active only in university installation mode with permits or overtime in use.
            IsModuleActive = isEnforcementSequenceMode && (SettingsManager.SettingUsePermit || SettingsManager.SettingUseOvertime != OvertimeType.None);
            IsAutoselectActive = SettingsManager.SettingAutoSelectZone;
        }

        private void OnInPolygonsChanged(IPolygonsSelector sender)
        {
            // Adopts whatever the selector chose, including null when several polygons match and
            // none was resolved.
            CurrentPolygon = sender.CurrentPolygon;
            OnInPolygonsChanged(this, InPolygons);
        }

        private void OnInPolygonsChanged(ZoneState sender, IEnumerable<NamedPolygon2D> inPolygons)
        {
            InPolygonsChanged?.Invoke(sender, inPolygons);
        }

        private void OnIsAutoselectActiveChanged(bool isAutoselectActive)
        {
            InvokeIsAutoselectActiveChanged(isAutoselectActive);
        }

        public void EvaluateCurrentPolygon(Point2D point2D)
        {
            if (!IsModuleActive)
                return;

            // The polygon list is rebuilt from the zone manager on each evaluation, so settings or
            // zone changes take effect on the next location update.
            m_polygonsSelector.Polygons = GetPolygons();
            m_polygonsSelector.EvaluateCurrentPolygon(point2D);
        }

        public void ForceCurrentPolygon(NamedPolygon2D value)
        {
            if (!IsModuleActive)
                return;

            CurrentPolygon = value;
            // Clears the selector's choice and match set. A later evaluation with autoselect
            // active then sees a change and may replace the forced polygon with its own choice.
            m_polygonsSelector.ForceCurrentPolygon(null);
            OnInPolygonsChanged(this, InPolygons);
        }

        public IEnumerable<NamedPolygon2D> GetPolygons()
        {
            if (!IsModuleActive)
                return new List<NamedPolygon2D>();

            var overtimeEnabled = SettingsManager.SettingUseOvertime != OvertimeType.None;
            var permitEnabled = SettingsManager.SettingUsePermit;

            ICollection<NamedPolygon2D> activatedPolygons = new List<NamedPolygon2D>();
            // Snapshots of the zone manager's collections. A polygon with no zone, or whose zone
            // is not listed, is never selected.
            var zoneArray = ZoneManager.This.Zones.ToArray();
            var polygonArray = ZoneManager.This.Polygons.ToArray();

            // Select active polygons
            foreach (var zone in zoneArray)
            {
                var zoneId = zone.UniqueId;
                var polygons = polygonArray.Where(p => p.Zone != null && p.Zone.UniqueId == zoneId);
                // For example, an overtime zone is included only when overtime is not None, and a
                // permit zone only when permits are used; a zone with both flags needs just one of
                // them enabled.
                if ((zone.IsZoneOvertime && overtimeEnabled) || (zone.IsZonePermitRestrictions && permitEnabled))
                {
                    foreach (var polygon in polygons)
                    {
                        activatedPolygons.Add(polygon);
                    }
                }
            }
            return activatedPolygons;
        }

        public IEnumerable<NamedPolygon2D> GetSortedPolygons()
        {
            if (!IsModuleActive)
                return new List<NamedPolygon2D>();

            m_polygonsSelector.Polygons = GetPolygons();
            // Setting Polygons here also fixes the list that the next EvaluateCurrentPolygon would
            // otherwise replace anyway.
            return m_polygonsSelector.GetSortedPolygons().FindAll(p => p.Zone != null);
        }

        public void InvokeIsAutoselectActiveChanged(bool isAutoselectActive)
        {
            AutoSelectChanged?.Invoke(isAutoselectActive);
        }

        public event Action<bool> AutoSelectChanged;
        public event Action<IZoneState, IEnumerable<NamedPolygon2D>> InPolygonsChanged;
        public event EventHandler<PolygonChangedEventArgs> PolygonChanged;

        public void ResolveConflict(NamedPolygon2D polygon)
        {
            if (!IsModuleActive)
                return;

            m_polygonsSelector.ResolveConflict(polygon);
            // Copies the selector's result back, so a rejected choice re-assigns the existing
            // polygon and still raises a read-type update.
            CurrentPolygon = m_polygonsSelector.CurrentPolygon;
        }

        private void RaiseReadTypeUpdate()
        {
            ReadTypeUpdateRequested?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ReadTypeUpdateRequested;
    }
}
