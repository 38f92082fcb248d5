using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// Event arguments for the rule changed event.
    /// </summary>
    internal sealed class RuleChangedEventArgs
    {
        /// <summary>
        /// The rule selection.
        /// </summary>
        public Selection RuleSelection { get; private set; }

        /// <summary>
        /// Initializes an instance of <see cref="RuleChangedEventArgs"/> class with the specified parameters.
        /// </summary>
        /// <param name="ruleSelection">The rule selection.</param>
        public RuleChangedEventArgs(Selection ruleSelection)
        {
            // A null selection is refused, so handlers can rely on RuleSelection never being null.
            Guard.ArgumentNotNull(ruleSelection, nameof(ruleSelection));
            RuleSelection = ruleSelection;
        }
    }

    /// <summary>
    /// Monitors the available rules and detect when they are selected or unselected.
    /// </summary>
    internal sealed class RuleSelectionMonitor : IZoneListener
    {
        #region Fields

        /// <summary>
        /// The context is kept whole so the zone state is read live each time, not copied once.
        /// </summary>
        private readonly DataSharingContext m_dataSharingContext;
        private bool m_isRunning;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether an overtime rule is selected.
        /// </summary>
        private bool IsOvertimeRuleSelected => m_dataSharingContext.ZoneProvider.OvertimeState.CurrentOvertime != null;

        /// <summary>
        /// Gets a value indicating whether a permit rule is selected.
        /// </summary>
        private bool IsPermitRuleSelected => m_dataSharingContext.ZoneProvider.PermitState.CurrentPermit != null;

		#endregion

		#region Events

		/// <summary>
		/// Raised when the rule selection changes.
		/// </summary>
		public event EventHandler<RuleChangedEventArgs> RuleSelectionChanged;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleSelectionMonitor"/> class.
        /// </summary>
        public RuleSelectionMonitor(DataSharingContext dataSharingContext)
        {
            Guard.ArgumentNotNull(dataSharingContext, nameof(dataSharingContext));
            dataSharingContext.Validate();

            m_dataSharingContext = dataSharingContext;
        }

        #endregion

        #region IZoneListener

        /// <inheritdoc />
        public void HandlePermitChanged(object source, PermitChangedEventArgs e)
        {
            // A change with both old and new permit null carries nothing to report.
            if (e.NewPermit == null && e.OriginalPermit == null) return;

            // When any rule is still selected, the current combined selection is reported rather
            // than the single change.
            if (TryGetCurrentRuleSelection(out var ruleSelection))
            {
                RaiseRuleChanged(ruleSelection);
            }
            else
            {
                // Nothing is selected anymore, so the change itself (usually an unselect) is
                // reported.
                var selection = SelectionFactory.New(e);
                RaiseRuleChanged(selection);
            }
        }

        /// <inheritdoc />
        public void HandlePermitFileParsed(IZoneProvider source, bool isChanged)
        {

        }

        /// <inheritdoc />
        public void HandlePolygonChanged(object source, PolygonChangedEventArgs e)
        {
            if (e.NewPolygon == null && e.OriginalPolygon == null) return;
            // If either side of the change is unsupported, the whole event is dropped.
            if (e.NewPolygon != null && !IsPolygonSupported(e.NewPolygon)) return;
            if (e.OriginalPolygon != null && !IsPolygonSupported(e.OriginalPolygon)) return;

            // Unlike permit and zone changes, a polygon change always reports the change itself,
            // never the current combined state.
            var selection = SelectionFactory.New(e);
            RaiseRuleChanged(selection);
        }

        /// <inheritdoc />
        public void HandleZoneChanged(object source, ZoneChangedEventArgs e)
        {
            if (e.NewZone == null && e.OriginalZone == null) return;

            if (TryGetCurrentRuleSelection(out var ruleSelection))
            {
                RaiseRuleChanged(ruleSelection);
            }
            else
            {
                var selection = SelectionFactory.New(e);
                RaiseRuleChanged(selection);
            }
        }

        /// <inheritdoc />
        public void HandleZoneFileParsed(object source, EventArgs e)
        {

        }

        /// <summary>
        /// Starts the listener.
        /// </summary>
        public void Start()
        {
            // The listener is never added to a hub here; Start and Stop only gate whether changes
            // are raised.
            m_isRunning = true;
        }

        /// <summary>
        /// Stops the listener.
        /// </summary>
        public void Stop()
        {
            m_isRunning = false;
        }

        #endregion

        /// <summary>
        /// Non-overtime polygons are supported only when shared permits are enabled.
        /// </summary>
        private bool IsPolygonSupported(NamedPolygon2D selectedPolygon)
        {
            // Overtime is always allowed to be selected
            if (selectedPolygon.Zone.IsZoneOvertime)
                return true;

            // When the shared permits are enabled, polygon must be supported anyway
            if (m_dataSharingContext.IsSharedPermitEnabled)
                return true;

            return false;
        }

        private void RaiseRuleChanged(Selection currentRule)
        {
            // Events are built even when stopped; the check sits here so it applies to every
            // handler.
            if (!m_isRunning) return;

            RuleSelectionChanged?.Invoke(this, new RuleChangedEventArgs(currentRule));
        }

        private bool TryGetCurrentRuleSelection(out Selection ruleSelection)
        {
            ruleSelection = null;

            PermitRuleSelection permitRuleSelection = null;
            if (IsPermitRuleSelected)
            {
                permitRuleSelection =
                    (PermitRuleSelection)PermitRuleSelection.BuildSelectedRule(m_dataSharingContext.ZoneProvider.PermitState.CurrentPermit.UniqueId);
            }

            OvertimeRuleSelection overtimeRuleSelection = null;
            if (IsOvertimeRuleSelected)
            {
                overtimeRuleSelection =
                    (OvertimeRuleSelection)OvertimeRuleSelection.BuildSelectedRule(m_dataSharingContext.ZoneProvider.OvertimeState.CurrentOvertime.UniqueId);
            }

            // With both rules selected, they are combined into one selection; permit alone takes
            // priority over overtime alone only because both cannot be returned.
            if (permitRuleSelection != null && overtimeRuleSelection != null)
            {
                ruleSelection = new OvertimeAndPermitRuleSelection(overtimeRuleSelection, permitRuleSelection);
                return true;
            }

            if (permitRuleSelection != null)
            {
                ruleSelection = permitRuleSelection;
                return true;
            }

            if (overtimeRuleSelection != null)
            {
                ruleSelection = overtimeRuleSelection;
                return true;
            }

            return false;
        }
    }
}
