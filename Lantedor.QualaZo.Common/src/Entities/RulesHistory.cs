using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Stores history of rules with last update timestamp.
    /// </summary>
    public sealed class RulesHistory
    {
        /// <summary>
        /// Last modified timestamp (utc), by rule id.
        /// </summary>
        public Dictionary<string, DateTime> Rules { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RulesHistory()
        {
            // The dictionary is exposed with a public setter, so entries can be written without
            // the UTC and later-wins checks in SetLastModified.
            Rules = new Dictionary<string, DateTime>();
        }

        /// <summary>
        /// Sets the last modified timestamp for the specified rule, if later than the current value.
        /// </summary>
        /// <param name="ruleId">The rule id.</param>
        /// <param name="timestampUtc">The timestamp.</param>
        /// <exception cref="System.ArgumentException">Thrown if the timestamp isn't expressed in UTC time.</exception>
        public void SetLastModified(string ruleId, DateTime timestampUtc)
        {
            Guard.ArgumentNotNullOrEmptyString(ruleId, "ruleId");
            // Local or Unspecified kinds are rejected, so every value stored through this method
            // can be compared as UTC.
            if (timestampUtc.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("The timestamp is not specified in the UTC timezone.");
            }

            if (!Rules.ContainsKey(ruleId))
            {
                Rules.Add(ruleId, timestampUtc);
                return;
            }

            DateTime previousTimestampUtc = Rules[ruleId];
            // Keeps the later of the two timestamps, so replaying older updates never moves a
            // rule's time backwards. Example: stored 10:00, new 09:00 keeps 10:00.
            Rules[ruleId] = timestampUtc > previousTimestampUtc ? timestampUtc : previousTimestampUtc;
        }

        /// <summary>
        /// Tries to get the last modified timestamp for the specified rule, if it exists.
        /// </summary>
        /// <param name="ruleId">The rule id.</param>
        /// <param name="timestampUtc">The returned timestamp, or MinValue if the rule doesn't exist.</param>
        /// <returns>True if the rule is in the history, otherwise false.</returns>
        public bool TryGetLastModified(string ruleId, out DateTime timestampUtc)
        {
            Guard.ArgumentNotNullOrEmptyString(ruleId, "ruleId");

            // The out value is set before the lookup so it is defined on the false path, and it is
            // marked UTC to stay consistent with the stored values.
            timestampUtc = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
            if (!Rules.ContainsKey(ruleId))
            {
                return false;
            }

            timestampUtc = Rules[ruleId];
            return true;
        }
    }
}
