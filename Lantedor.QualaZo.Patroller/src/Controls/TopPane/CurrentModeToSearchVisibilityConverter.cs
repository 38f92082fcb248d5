/*
 * Decides whether the top pane's search button is shown, from a three-value binding of operation
 * mode, search-view flag and pending flag, in that order. ConvertBack is not supported, so the
 * binding can only flow one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Facades;
using System.Windows;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Converts current operation mode to search button visibility.
    /// </summary>
    public class CurrentModeToSearchVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter implementation

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Visible is the fallback for malformed input and for any mode other than Reads and
            // Hits.
            Visibility showSearchVisibility = Visibility.Visible;

            if (values != null && values.Length == 3 && values[0] is PatrollerMode && values[1] is bool && values[2] is bool) //viewmode, IsSearchView, IsPending
            {
                var mode = (PatrollerMode)values[0];
                var isSearchView = (bool)values[1];
                var isPending = (bool)values[2];

                if (mode == PatrollerMode.Reads) //current mode is MLPR
                {
                    // In Reads mode only the pending flag matters; the search-view flag is
                    // ignored.
                    showSearchVisibility = isPending ? Visibility.Collapsed : Visibility.Visible;
                }
                else if (mode == PatrollerMode.Hits) //current mode is vehicle patrol
                {
                    // In Hits mode the button is collapsed while the search view is open, so it
                    // also takes no layout space.
                    showSearchVisibility = isSearchView ? Visibility.Collapsed : Visibility.Visible;
                }
            }

            return showSearchVisibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
