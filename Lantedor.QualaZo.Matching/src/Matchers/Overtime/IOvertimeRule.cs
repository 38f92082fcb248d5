using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Matching.Matchers.Overtime
{
    /// <summary>
    /// Defines the contract that a overtime rule must respect.
    /// </summary>
    /// <remarks>All overtime rules must inherit off this interface.</remarks>
    internal interface IOvertimeRule
    {
        /// <summary>
        /// Selects the due vehicles from the current reads.
        /// </summary>
        /// <param name="timestamp">The current time.</param>
        /// <param name="reads">The reads that are known by the matching engine.</param>
        /// <returns>A collection of vehicle that are overtime.</returns>
        List<Vehicle> SelectDueVehicles(DateTime timestamp, List<Vehicle> reads);

        /// <summary>
        /// Validates if the last read is overtime.
        /// </summary>
        /// <param name="lastReadOccurrence">The vehicle involved in the evaluation.</param>
        /// <param name="timestamp">The evaluation time.</param>
        /// <param name="currentViolation">The violation number previously recorded on the given vehicle</param>
        bool IsOvertime(Vehicle lastReadOccurrence, DateTime timestamp, uint currentViolation);
    }
}
