/*
 * Base for selections of a single parking enforcement rule, identified by a rule ID fixed at
 * construction. Equality and hashing come from that ID plus the concrete runtime type, and the
 * text form comes from the ID alone.
 */
using System;
using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// Base class for parking enforcement rules' selections.
    /// </summary>
    public abstract class RuleSelection : Selection
    {
        /// <summary>
        /// Gets the rule id.
        /// </summary>
        public Guid RuleId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the RuleSelection class.
        /// </summary>
        /// <param name="ruleId">The rule id.</param>
        /// <param name="isSelected">Determines if the selection is should be selected or not.</param>
        protected RuleSelection(Guid ruleId, bool isSelected)
            : base(isSelected)
        {
            RuleId = ruleId;
        }

        #region Equality

        /// <summary>
        /// Inequality.
        /// </summary>
        public static bool operator !=(RuleSelection leftRuleSelection, RuleSelection rightRuleSelection)
        {
            return !(leftRuleSelection == rightRuleSelection);
        }

        /// <summary>
        /// Equality.
        /// </summary>
        public static bool operator ==(RuleSelection leftRuleSelection, RuleSelection rightRuleSelection)
        {
            // The same reference, or both null, is equal. A null left side with a non-null right
            // side is unequal, and otherwise the left side's Equals decides.
            if (ReferenceEquals(leftRuleSelection, rightRuleSelection))
            {
                return true;
            }

            if (ReferenceEquals(leftRuleSelection, null))
            {
                return false;
            }

            return leftRuleSelection.Equals(rightRuleSelection);
        }

        #endregion

        /// <inheritdoc/>
        public override bool Equals(object otherObj)
        {
            var other = otherObj as RuleSelection;
            if (other == null)
            {
                return false;
            }

            // IsSelected is ignored, so a selected and an unselected selection of the same rule
            // are equal. The type check keeps two different subclasses with the same RuleId apart.
            return RuleId == other.RuleId &&
                   GetType() == other.GetType();
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Combines the same two values that Equals uses, so equal selections hash alike.
            return RuleId.GetHashCode() ^ GetType().GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $@"rule ID {RuleId.ToLog()}";
        }
    }
}
