using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// Represents an overtime rule selection or unselection.
    /// </summary>
    internal sealed class OvertimeRuleSelection : RuleSelection
    {
        /// <summary>
        /// The constructor is private so instances come only from the Build methods, which refuse
        /// an empty rule id.
        /// </summary>
        private OvertimeRuleSelection(Guid overtimeRuleId, bool isSelected)
            : base(overtimeRuleId, isSelected)
        {
        }

        /// <summary>
        /// Builds a <see cref="RuleSelection"/> object indicating that a rule was selected.
        /// </summary>
        /// <param name="overtimeRuleId">The overtime rule id.</param>
        /// <returns>The rule selection.</returns>
        public static RuleSelection BuildSelectedRule(Guid overtimeRuleId)
        {
            // Guid.Empty is rejected, so every rule selection carries a real id.
            Guard.NotEmptyGuid(overtimeRuleId, nameof(overtimeRuleId));
            return new OvertimeRuleSelection(overtimeRuleId, true);
        }

        /// <summary>
        /// Builds a <see cref="RuleSelection"/> object indicating that a rule was unselected.
        /// </summary>
        /// <param name="overtimeRuleId">The overtime rule id.</param>
        /// <returns>The rule selection.</returns>
        public static RuleSelection BuildUnselectedRule(Guid overtimeRuleId)
        {
            Guard.NotEmptyGuid(overtimeRuleId, nameof(overtimeRuleId));
            return new OvertimeRuleSelection(overtimeRuleId, false);
        }
    }

    /// <summary>
    /// Represents a permit rule selection or unselection.
    /// </summary>
    internal sealed class PermitRuleSelection : RuleSelection
    {
        private PermitRuleSelection(Guid permitRuleId, bool isSelected)
            : base(permitRuleId, isSelected)
        {
        }

        /// <summary>
        /// Builds a <see cref="RuleSelection"/> object indicating that a rule was selected.
        /// </summary>
        /// <param name="permitRuleId">The permit rule id.</param>
        /// <returns>The rule selection.</returns>
        public static RuleSelection BuildSelectedRule(Guid permitRuleId)
        {
            Guard.NotEmptyGuid(permitRuleId, nameof(permitRuleId));
            return new PermitRuleSelection(permitRuleId, true);
        }

        /// <summary>
        /// Builds a <see cref="RuleSelection"/> object indicating that a rule was unselected.
        /// </summary>
        /// <param name="permitRuleId">The permit rule id.</param>
        /// <returns>The rule selection.</returns>
        public static RuleSelection BuildUnselectedRule(Guid permitRuleId)
        {
            Guard.NotEmptyGuid(permitRuleId, nameof(permitRuleId));
            return new PermitRuleSelection(permitRuleId, false);
        }
    }

    /// <summary>
    /// Represents a rule selection or unselection.
    /// </summary>
    public abstract class Selection
    {
        /// <summary>
        /// Gets a value indicating whether the rule is selected.
        /// </summary>
        public bool IsSelected { get; private set; }

        /// <summary>
        /// Initializes an instance of <see cref="Selection"/> class with the specified parameters.
        /// </summary>
        /// <param name="isSelected">True for selected; otherwise, false.</param>
        protected Selection(bool isSelected)
        {
            // Selection holds only the selected flag; subclasses add the rule id through
            // RuleSelection.
            IsSelected = isSelected;
        }
    }

    /// <summary>
    /// Creates <see cref="Selection"/> instances.
    /// </summary>
    internal static class SelectionFactory
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PermitRuleSelection"/> class.
        /// </summary>
        /// <param name="permitChanged">The permit that was changed.</param>
        /// <returns>The permit rule selection.</returns>
        public static Selection New(PermitChangedEventArgs permitChanged)
        {
            Guard.ArgumentNotNull(permitChanged, nameof(permitChanged));

            // A null NewPermit means an unselect; OriginalPermit must then be non-null, which the
            // caller's early return makes sure of.
            if (permitChanged.NewPermit == null)
            {
                return PermitRuleSelection.BuildUnselectedRule(permitChanged.OriginalPermit.UniqueId);
            }

            return PermitRuleSelection.BuildSelectedRule(permitChanged.NewPermit.UniqueId);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="RuleSelection"/> class.
        /// </summary>
        /// <param name="polygonChanged">The polygon that was changed.</param>
        /// <returns>The rule selection.</returns>
        public static Selection New(PolygonChangedEventArgs polygonChanged)
        {
            Guard.ArgumentNotNull(polygonChanged, nameof(polygonChanged));

            var isSelected = polygonChanged.NewPolygon != null;

            // On unselect, the original polygon supplies the id.
            var selectedPolygon = isSelected ? polygonChanged.NewPolygon : polygonChanged.OriginalPolygon;
            var isOvertimePolygon = selectedPolygon.Zone.IsZoneOvertime;

            // Overtime polygons give a zone selection keyed by the polygon id, while other
            // polygons give a permit selection keyed by the zone id.
            if (isOvertimePolygon)
            {
                return isSelected
                    ? ZoneSelection.BuildSelectedZone(selectedPolygon.UniqueId, true)
                    : ZoneSelection.BuildUnselectedZone(selectedPolygon.UniqueId, true);
            }

            return isSelected
                ? PermitRuleSelection.BuildSelectedRule(selectedPolygon.Zone.UniqueId)
                : PermitRuleSelection.BuildUnselectedRule(selectedPolygon.Zone.UniqueId);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="RuleSelection"/> class.
        /// </summary>
        /// <param name="overtimeChanged">The overtime that was changed.</param>
        /// <returns>The rule selection.</returns>
        public static Selection New(ZoneChangedEventArgs overtimeChanged)
        {
            // There is no null guard here; a null OriginalZone combined with a null NewZone would
            // throw, and HandleZoneChanged filters that case out beforehand.
            return overtimeChanged.NewZone == null
                ? OvertimeRuleSelection.BuildUnselectedRule(overtimeChanged.OriginalZone.UniqueId)
                : OvertimeRuleSelection.BuildSelectedRule(overtimeChanged.NewZone.UniqueId);
        }
    }
}
