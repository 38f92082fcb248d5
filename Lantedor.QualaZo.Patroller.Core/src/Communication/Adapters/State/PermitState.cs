/*
 * Tracks which permits' polygons contain the patroller's position and which permit is current,
 * using a PolygonsSelector loaded with every polygon that carries a permit. EvaluateCurrentPermit
 * feeds a point to the selector. Its InPolygonsChanged callback rebuilds InPermits from the
 * distinct permits reported and sets or clears CurrentPermit. Each write of CurrentPermit raises
 * ReadTypeUpdateRequested and PermitChanged. When the module is inactive, most members return
 * null, false or empty results, or do nothing.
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
    internal class PermitState : IPermitState, IReadTypeUpdate
    {
        #region Properties

        public Permit CurrentPermit
        {
            get
            {
                if (!IsModuleActive)
                {
                    return null;
                }
                lock (Lock)
                {
                    return m_currentPermit;
                }
            }
            private set
            {
                // There is no no-change check, so assigning the current permit again, or null over
                // null, still raises both events.
                if (!IsModuleActive)
                {
                    return;
                }
                // Both events are raised while Lock is held, so a reader on another thread waits
                // until every handler returns; a handler on the same thread can still read
                // CurrentPermit because lock is reentrant.
                lock (Lock)
                {
                    Permit oldPermit = m_currentPermit;
                    m_currentPermit = value;

                    RaiseReadTypeUpdate();

                    PermitChanged?.Invoke(this, new PermitChangedEventArgs(oldPermit, m_currentPermit));
                }
            }
        }

        /// <inheritdoc cref="IPermitState.InPermits"/>
        public List<Permit> InPermits { get; private set; }

        /// <inheritdoc cref="IPermitState.IsAutoselectActive"/>
        public bool IsAutoselectActive
        {
            get
            {
                // True only if the module is active, the selector's flag is on and at least one
                // permit polygon exists.
                return IsModuleActive && m_polygonsSelector.IsAutoselectActive && GetPolygons().Any();
            }
            set
            {
                // If the selector raises IsAutoselectActiveChanged for this write,
                // OnIsAutoselectActiveChanged empties InPermits.
                m_polygonsSelector.IsAutoselectActive = value;
            }
        }

        /// <inheritdoc cref="IPermitState.IsModuleActive"/>
        public bool IsModuleActive { get; private set; }

        public List<Permit> Permits
        {
            get
            {
                // An inactive module gets a new empty list; otherwise the result of
                // ZoneManager.This.Permits is returned unfiltered.
                if (!IsModuleActive)
                {
                    return new List<Permit>();
                }

                return ZoneManager.This.Permits;
            }
        }

        #endregion Properties

        #region Events

        public event Action<bool> AutoSelectChanged;
        public event Action<IPermitState, IEnumerable<Permit>> InPermitsChanged;

        public event System.EventHandler<PermitChangedEventArgs> PermitChanged;
        public event EventHandler ReadTypeUpdateRequested;
        #endregion Events

        #region Class Variables

        /// <summary>
        /// Guards m_currentPermit only; InPermits is replaced without it.
        /// </summary>
        protected readonly object Lock = new object();
        private readonly PolygonsSelector m_polygonsSelector;

        private Permit m_currentPermit;

        #endregion Class Variables

        #region Constructor

        public PermitState()
        {
            m_polygonsSelector = new PolygonsSelector();
            m_polygonsSelector.InPolygonsChanged += OnInPolygonsChanged;
            m_polygonsSelector.IsAutoselectActiveChanged += OnIsAutoselectActiveChanged;
            InPermits = new List<Permit>();
            bool useOvertimeRules = QualazoServices.Get<IConfigurationService>().InstallationType.GetSubType().HasFlag(PatrollerSubType.OvertimeEnforcement);
            // Either the restriction or the parking subtype alone enables the parking rules.
            bool useParkingRules = (QualazoServices.Get<IConfigurationService>().InstallationType.GetSubType() & (PatrollerSubType.RestrictionEnforcement | PatrollerSubType.ParkingEnforcement)) != 0;

            // Unlike overtime, standalone mode alone can enable permits, but only with
            // SettingUsePermit on; for example, standalone with no enforcement subtype and the
            // setting on gives an active module.
            IsModuleActive = SettingsManager.SettingUsePermit && (useOvertimeRules || useParkingRules || SettingsManager.IsStandalone);
            // Set after IsModuleActive so that any handler triggered by this write already sees
            // the final active flag.
            IsAutoselectActive = SettingsManager.SettingAutoSelectPermit;
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Callback when polygons defining permit entities are updated.
        /// </summary>
        /// <param name="sender">This <see cref="IPermitState"/>.</param>
        private void OnInPolygonsChanged(IPolygonsSelector sender)
        {
            var newInPermits = sender.InPolygons.Distinct(new NamedPolygon2D.PolygonsEqualityByUniquePermitId())
                .Select(t => t.Permit).ToList();

            // Both lists are ordered by UniqueId first, so a previous [B, A] and a new [A, B]
            // count as equal and no event is raised.
            if (newInPermits.OrderBy(t => t.UniqueId).SequenceEqual(InPermits.OrderBy(t => t.UniqueId), new PermitEqualityByUniqueId()))
            {
                return; //The list is the same
            }

            InPermits = newInPermits;
            // An empty list clears the permit; a single permit is selected through
            // ResolveConflict; with several, the current permit survives only if it is still among
            // them.
            if (InPermits.Any() == false)
            {
                CurrentPermit = null;
            }
            else if (InPermits.Count == 1)
            {
                ResolveConflict(InPermits.FirstOrDefault());
            }
            else
            {
                // If the current permit is no longer in list of current available permits, we need to clear current permit.
                if (CurrentPermit != null && InPermits.All(t => t.UniqueId != CurrentPermit.UniqueId))
                {
                    CurrentPermit = null;
                }
            }

            SendInPermitsChanged(this, InPermits);
        }

        private void OnIsAutoselectActiveChanged(bool isAutoselectActive)
        {
            // Enabling autoselect drops the current permit; disabling keeps it.
            if (isAutoselectActive)
            {
                CurrentPermit = null;
            }

            // Emptying InPermits makes the next evaluation that reports any permit count as a
            // change.
            InPermits = new List<Permit>();

            InvokeIsAutoselectActiveChanged(isAutoselectActive);
            SendInPermitsChanged(this, InPermits);
        }

        #endregion Private Methods

        #region Methods

        /// <inheritdoc cref="IPermitState.EvaluateCurrentPermit"/>
        public void EvaluateCurrentPermit(Geometry.Point2D point2D)
        {
            if (!IsModuleActive)
            {
                return;
            }

            // Reloaded on each call, so permits added to ZoneManager are seen at the next
            // evaluation.
            m_polygonsSelector.Polygons = GetPolygons();
            m_polygonsSelector.EvaluateCurrentPolygon(point2D);
        }

        /// <inheritdoc cref="IPermitState.ForceCurrentPermit"/>
        public void ForceCurrentPermit(Permit chosenPermit)
        {
            if (!IsModuleActive)
            {
                return;
            }

            // The chosen permit is set before the selector is forced to no polygon and InPermits
            // is emptied.
            CurrentPermit = chosenPermit;
            m_polygonsSelector.ForceCurrentPolygon(null);
            InPermits = new List<Permit>();
            SendInPermitsChanged(this, InPermits);
        }

        /// <inheritdoc cref="IPermitState.GetPolygons"/>
        public IEnumerable<NamedPolygon2D> GetPolygons()
        {
            if (!IsModuleActive)
            {
                return new List<NamedPolygon2D>();
            }

            // Includes every polygon that carries a permit, whatever its zone.
            return ZoneManager.This.Polygons.Where(t => t.Permit != null).ToList();
        }

        /// <inheritdoc cref="IPermitState.GetSortedPermits"/>
        public ICollection<Permit> GetSortedPermits()
        {
            if (!IsModuleActive)
            {
                return new Collection<Permit>();
            }

            var sortedPermits = new List<Permit>();
            var sortedPolygons = m_polygonsSelector.GetSortedPolygons();
            foreach (var permit in Permits)
            {
                var polygon = sortedPolygons.FirstOrDefault(t => t.Permit.UniqueId == permit.UniqueId);
                // A permit with no sorted polygon gets NaN, and the value is written onto the
                // Permit object itself.
                permit.DistanceFromPatroller = polygon != null ? polygon.DistanceFromPatroller : double.NaN;
                sortedPermits.Add(permit);
            }
            sortedPermits.Sort(new DistanceFromPatrollerComparer());
            return sortedPermits;
        }

        /// <inheritdoc cref="IPermitState.InvokeIsAutoselectActiveChanged"/>
        public void InvokeIsAutoselectActiveChanged(bool isAutoselectActive)
        {
            AutoSelectChanged?.Invoke(isAutoselectActive);
        }

        /// <inheritdoc cref="IPermitState.ResolveConflict"/>
        public void ResolveConflict(Permit permit)
        {
            if (!IsModuleActive)
            {
                return;
            }

            // We may have an exception here if many distinct areas overlapping (this should not be allowed by the GUI).
            var selectedPolygon = m_polygonsSelector.InPolygons.FirstOrDefault(t => t.Permit != null && t.IsActive() && t.Permit.UniqueId == permit.UniqueId);
            // If no active reported polygon belongs to the given permit, neither the selector nor
            // CurrentPermit changes.
            if (selectedPolygon != null)
            {
                m_polygonsSelector.ResolveConflict(selectedPolygon);
                CurrentPermit = selectedPolygon.Permit;
            }
        }

        #endregion Methods

        #region Internal functions

        private void RaiseReadTypeUpdate()
        {
            ReadTypeUpdateRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public class PermitEqualityByUniqueId : IEqualityComparer<Permit>
        {
            /// <inheritdoc cref="PermitEqualityByUniqueId"/>
            public bool Equals(Permit x, Permit y)
            {
                // Any null argument compares unequal, even two nulls, while GetHashCode maps null
                // to 0.
                if (x == null || y == null)
                    return false;

                return x.UniqueId == y.UniqueId;
            }

            /// <inheritdoc cref="PermitEqualityByUniqueId"/>
            public int GetHashCode(Permit obj)
            {
                return obj?.UniqueId.GetHashCode() ?? 0;
            }
        }

        private void SendInPermitsChanged(PermitState sender, IEnumerable<Permit> inPermits)
        {
            InPermitsChanged?.Invoke(sender, inPermits);
        }

        #endregion Internal functions
    }
}
