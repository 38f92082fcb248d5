/*
 * Turns a hit Guid into a hit object by asking the reads/hits service, and turns a hit back into
 * its Guid. Initialize must run first, with a non-null workspace, to fetch the service; until then
 * Convert yields no value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Facades;
using System;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Convert Hit ID to Hit.
    /// </summary>
    [ValueConversion(typeof(Guid), typeof(Hit))]
    internal sealed class HitIdConverter : IValueConverter
    {
        #region Private members

        private IReadsHitsService m_readsHitsService;
        private IPatrollerWorkspace m_workspace;

		#endregion

		/// <summary>
        /// Get the hit matching the given hit Guid.
        /// </summary>
        /// <param name="value">Expecting a hit Guid.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Guid)
            {
                var id = (Guid)value;
                if (m_readsHitsService != null)
                {
                    return m_readsHitsService.GetHit(id);
                }
            }

            // UnsetValue, not null, lets the binding use its fallback or default value when the
            // input is not a Guid or the service is missing.
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Extract the hit Guid from the Hit class.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Hit)
            {
                return ((Hit)value).Id;
            }
            if (value is Guid)
            {
                return (Guid)value;
            }

            // Anything other than a hit or a Guid maps to Guid.Empty instead of failing.
            return Guid.Empty;
        }

        public void Initialize(IPatrollerWorkspace workspace)
        {
            m_workspace = workspace;
            m_readsHitsService = m_workspace.Services.Get<IReadsHitsService>();
        }
    }
}
