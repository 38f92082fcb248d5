/*
 * Pairs an overtime rule selection with a permit rule selection so that a rule that is both can be
 * handled as one selection. Contains tells whether a single selection is one of the pair.
 * SelectRemainingSelectedRule takes the part that was just deselected and returns the other part.
 * Equality, hashing and text are built from the two parts, which are set once in the constructor.
 */
using System;
using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// Selects a permit or an overtime rule.
    /// </summary>
    /// <remarks>This is to avoid selection ambiguity as a selection could be both a permit and an overtime rule at the same time
    /// (depending on the commercial version).</remarks>
    internal sealed class OvertimeAndPermitRuleSelection : Selection
    {
        /// <summary>
        /// Gets the overtime rule selection.
        /// </summary>
        public OvertimeRuleSelection OvertimeRule { get; private set; }

        /// <summary>
        /// Gets the permit rule selection.
        /// </summary>
        public PermitRuleSelection PermitRule { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OvertimeAndPermitRuleSelection" /> class.
        /// </summary>
        /// <param name="overtimeRule">The overtime rule selection.</param>
        /// <param name="permitRule">The permit rule selection.</param>
        public OvertimeAndPermitRuleSelection(OvertimeRuleSelection overtimeRule, PermitRuleSelection permitRule)
            : base(overtimeRule.IsSelected && permitRule.IsSelected)
        {
            // The base already received overtimeRule.IsSelected && permitRule.IsSelected, so a
            // selected overtime part with an unselected permit part gives an unselected pair.
            Guard.ArgumentNotNull(overtimeRule, nameof(overtimeRule));
            Guard.ArgumentNotNull(permitRule, nameof(permitRule));

            OvertimeRule = overtimeRule;
            PermitRule = permitRule;
        }
        #region Equality

        /// <summary>
        /// Inequality.
        /// </summary>
        public static bool operator !=(OvertimeAndPermitRuleSelection leftRuleSelection, OvertimeAndPermitRuleSelection rightRuleSelection)
        {
            return !(leftRuleSelection == rightRuleSelection);
        }

        /// <summary>
        /// Equality.
        /// </summary>
        public static bool operator ==(OvertimeAndPermitRuleSelection leftRuleSelection, OvertimeAndPermitRuleSelection rightRuleSelection)
        {
            // The same reference, or both null, is equal. Otherwise a null left side is unequal,
            // and a null right side reaches Equals, which returns false for it.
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

        /// <summary>
        /// Determines whether this instance contains the specified <see cref="Selection"/>.
        /// </summary>
        /// <param name="ruleSelection">The <see cref="Selection"/> to look for inside the current instance.</param>
        /// <returns>True if this instances contains the selection. False otherwise.</returns>
        public bool Contains(Selection ruleSelection)
        {
            Guard.ArgumentNotNull(ruleSelection, nameof(ruleSelection));
            // The overtime part is checked first, and the permit part only if that check fails.
            return OvertimeRule.Equals(ruleSelection) ||
                   PermitRule.Equals(ruleSelection);
        }

        /// <inheritdoc />
        public override bool Equals(object otherObj)
        {
            var other = otherObj as OvertimeAndPermitRuleSelection;
            if (other == null)
            {
                return false;
            }

            // The pair's own IsSelected is not compared; only the two parts and the runtime type
            // decide equality.
            return OvertimeRule == other.OvertimeRule
                   && PermitRule == other.PermitRule
                   && GetType() == other.GetType();
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Uses the same three values that Equals compares, so equal pairs hash alike.
            return OvertimeRule.GetHashCode() ^ PermitRule.GetHashCode() ^ GetType().GetHashCode();
        }

        /// <summary>
        /// Selects the other rule when one rule was unselected.
        /// </summary>
        /// <param name="unselectedRule">The unselected permit or overtime rule.</param>
        /// <returns>The other rule.</returns>
        public Selection SelectRemainingSelectedRule(Selection unselectedRule)
        {
            Guard.ArgumentNotNull(unselectedRule, nameof(unselectedRule));
            // A still-selected argument is refused because the method has to know which part was
            // deselected.
            if (unselectedRule.IsSelected)
            {
                // How to determine remaining rule if no rule was unselected?
                throw new InvalidOperationException(@"The 'unselectedRule' selection is expected to be unselected, but is not.");
            }

            // Only the overtime part is tested. An argument equal to it returns the permit part,
            // and any other argument, whether equal to the permit part or to neither, returns the
            // overtime part.
            if (OvertimeRule.Equals(unselectedRule)) return PermitRule;
            return OvertimeRule;
        }
        /// <inheritdoc />
        public override string ToString()
        {
            return $@"Overtime - {OvertimeRule} | Permit - {PermitRule}";
        }
    }
}
