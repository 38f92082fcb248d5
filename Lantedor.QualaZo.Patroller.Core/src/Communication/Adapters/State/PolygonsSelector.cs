/*
 * Works out which named polygons contain the vehicle's position and picks one of them as the
 * current polygon, reporting changes through events. EvaluateCurrentPolygon records the location,
 * then, while autoselect is active, filters Polygons against a search radius, keeps the result in
 * InPolygons and chooses a current polygon only when the choice is unambiguous. When several
 * polygons match, ResolveConflict or ForceCurrentPolygon decides. The caller must assign Polygons
 * before evaluating, and GetSortedPolygons uses the last recorded location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Geometry;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Devices;
using Lantedor.Geometry;
using Lantedor.QualaZo.Common;


namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.State
{
    internal class PolygonsSelector : IPolygonsSelector
    {
        /// <summary>
        /// Read once from the hardware settings in the constructor, so autoselect can never report
        /// active on a device that does not provide location.
        /// </summary>
        private readonly bool m_enable;
        /// <summary>
        /// Guards only the stored vehicle location, which GetSortedPolygons reads while
        /// EvaluateCurrentPolygon writes it.
        /// </summary>
        protected readonly object Lock = new object();

        public NamedPolygon2D CurrentPolygon { get; private set; }

        public List<NamedPolygon2D> InPolygons { get; private set; }

        public bool IsAutoselectActive
        {
            get
            {
                // A null Polygons still counts as active; an assigned but empty sequence does not.
                return m_enable && m_isAutoselectActive && (Polygons == null || Polygons.Any());
            }

            set
            {
                if (m_isAutoselectActive == value) return;

                m_isAutoselectActive = value;
                if (m_isAutoselectActive)
                    CurrentPolygon = null;

                // Switching autoselect on or off discards the previous match set, so the next
                // evaluation always counts as a change.
                InPolygons = new List<NamedPolygon2D>();

                InvokeIsAutoselectActiveChanged(value);
            }
        }

        public IEnumerable<NamedPolygon2D> Polygons { get; set; }

        /// <summary>
        /// Static, so it is shared by every instance and computed only from the location passed to
        /// the first evaluation.
        /// </summary>
        private static Point2D s_radius;

        private Point2D m_currentVehicleLocation;

        private bool m_isAutoselectActive;

        private Point2D CurrentVehicleLocation
        {
            get
            {
                lock (Lock)
                {
                    return m_currentVehicleLocation;
                }
            }
            set
            {
                lock (Lock)
                {
                    m_currentVehicleLocation = value;
                }
            }
        }

        public PolygonsSelector()
        {
            InPolygons = new List<NamedPolygon2D>();
            CurrentPolygon = null;
            m_enable = HardwareSettings.GetSettings().ProvideLocation;
        }

        public void EvaluateCurrentPolygon(Point2D currentVehicleLocation)
        {
            CurrentVehicleLocation = currentVehicleLocation;
            if (IsAutoselectActive)
            {
                var          radius            = GetRadius(currentVehicleLocation);
                var          inPolygons        = Polygons.Where(lPolygon => lPolygon != null && lPolygon.IsActive() && lPolygon.IsInsidePolygon(currentVehicleLocation, radius, SettingsManager.SettingAutoSelectMinimalPoints)).ToList();
                // Compares by UniqueId regardless of order: a previous {A,B} and a new {B,A} are
                // equal, so nothing changes and no event is raised.
                if (inPolygons.OrderBy(t => t.UniqueId).SequenceEqual(InPolygons.OrderBy(t => t.UniqueId), new NamedPolygon2D.PolygonsEqualityByUniqueId())) return;

                InPolygons = inPolygons;
                // Zero or one match sets the current polygon directly to that polygon or to null.
                // With several matches the current one is kept if it is among them, otherwise
                // cleared until a conflict is resolved.
                if (InPolygons.Count <= 1)
                    CurrentPolygon = InPolygons.FirstOrDefault();
                else if (CurrentPolygon != null && InPolygons.All(t => t.UniqueId != CurrentPolygon.UniqueId))
                {
                    CurrentPolygon = null;
                }
                SendInPolygonsChanged(this);
            }
        }

        public void ForceCurrentPolygon(NamedPolygon2D chosenPolygon)
        {
            CurrentPolygon = chosenPolygon;
            InPolygons = new List<NamedPolygon2D>();
        }

        public List<NamedPolygon2D> GetSortedPolygons()
        {
            var sortedPolygons = new List<NamedPolygon2D>();
            if (Polygons != null)
            {
                foreach (var polygon in Polygons)
                {
                    // Writes the distance onto the shared polygon objects; a location still at the
                    // origin is treated as unknown and gives NaN.
                    polygon.DistanceFromPatroller = !CurrentVehicleLocation.IsOrigin ? polygon.DistanceFromPolygon(CurrentVehicleLocation) : double.NaN;
                    sortedPolygons.Add(polygon);
                }
            }

            sortedPolygons.Sort(new DistanceFromPatrollerComparer());

            return sortedPolygons;
        }

        public void ResolveConflict(NamedPolygon2D chosenPolygon)
        {
            // A choice outside the current match set is ignored and leaves CurrentPolygon
            // unchanged.
            if (InPolygons.Any(t => t.UniqueId == chosenPolygon.UniqueId))
                CurrentPolygon = chosenPolygon;
        }

        private static Point2D GetRadius(Point2D currentVehicleLocation)
        {
            if (s_radius.IsEmpty)
            {
                var conversion = new Conversion(currentVehicleLocation);
                var radius     = SettingsManager.SettingAutoSelectRadius;
                // A configured radius of zero or less falls back to 5 meters, giving for example a
                // 5 by 5 meter box converted to degrees at the vehicle's position.
                if (radius <= 0)
                    radius = 5;

                s_radius = conversion.MeterToDegree(new Point2D(radius, radius));
            }
            return s_radius;
        }

        public event InPolygonsChangedEventHandler InPolygonsChanged;
        public event Action<bool> IsAutoselectActiveChanged;

        private void InvokeIsAutoselectActiveChanged(bool isAutoselectActive)
        {
            IsAutoselectActiveChanged?.Invoke(isAutoselectActive);
        }

        private void SendInPolygonsChanged(PolygonsSelector sender)
        {
            InPolygonsChanged?.Invoke(sender);
        }
    }
}
