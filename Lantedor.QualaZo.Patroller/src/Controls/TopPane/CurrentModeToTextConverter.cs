/*
 * Builds the top pane's title text from the same three bound values as the search visibility
 * converter: operation mode, search-view flag and pending flag. The mode picks the base label, and
 * the flags pick a suffix joined with " - ". Conversion works in one direction only.
 */
using System;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Facades;
using System.Globalization;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Converts current operation mode to a plain text message.
    /// </summary>
    public class CurrentModeToTextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty string is returned for malformed input or for a mode other than Reads and
            // Hits.
            string outputText = string.Empty;
            if (values != null && values.Length == 3 && values[0] is PatrollerMode && values[1] is bool && values[2] is bool) //viewmode, IsSearchView, IsPending
            {
                var mode = (PatrollerMode)values[0];
                var isSearchView = (bool)values[1];
                var isPending = (bool)values[2];

                if (mode == PatrollerMode.Reads) //current mode is MLPR
                {
                    // Reads mode ignores the pending flag; its only suffix is the search label,
                    // added in search view.
                    outputText = Language.STE_LABEL_READS;
                    if (isSearchView)
                    {
                        outputText += " - " + Language.STE_BUTTON_SEARCH;
                    }
                }
                else if (mode == PatrollerMode.Hits) //current mode is vehicle patrol
                {
                    outputText = Language.STE_LABEL_HITS;
                    if (isSearchView)
                    {
                        outputText += " - " + Language.STE_BUTTON_SEARCH;
                    }
                    else
                    {
                        // Outside search view, Hits mode adds review or pending; for example Hits,
                        // false, true yields the hits label, " - " and the pending label.
                        if (!isPending)
                        {
                            outputText += " - " + Language.STE_BUTTON_REVIEW;
                        }
                        else
                        {
                            outputText += " - " + Language.STE_LABEL_PENDING;
                        }
                    }
                }
            }
            return outputText;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
