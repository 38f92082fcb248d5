/*
 * Reads the analytics settings text: the "Analytics.VisibleFields" setting holds the names of the
 * analytics fields to show, separated by commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Configuration
{
    public static class AnalyticsSettingsConverter
    {
        /// <summary>
        /// The field names of a comma-separated setting value, trimmed, empty entries left out.
        /// </summary>
        public static IEnumerable<string> ToEnumerable(string value)
        {
            return (value ?? string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(field => field.Trim())
                .Where(field => field.Length > 0);
        }
    }
}
