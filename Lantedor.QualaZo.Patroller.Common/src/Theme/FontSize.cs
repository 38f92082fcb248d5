/*
 * Scales four application-wide font size resources by a single multiplier held in a singleton.
 * Multiplier is exposed as a percentage. Setting it clamps the value to 50–130 %, then rewrites
 * every resource. The private constructor writes the base sizes at 100 %, so Application.Current
 * must already exist the first time Instance is used.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;

#endregion

namespace Lantedor.QualaZo.Patroller.Common.Theme
{
    public class FontSize
    {
        /// <summary>
        ///     Singleton instance
        /// </summary>
        public static FontSize Instance { get; } = new FontSize();

        /// <summary>
        ///     Lower bound
        /// </summary>
        private const double LowerBound = 0.5;

        /// <summary>
        ///     Upper bound
        /// </summary>
        private const double UpperBound = 1.3;

        public bool IsHighest
        {
            // Both flags compare against the clamp limits, so a value clamped to a limit reports
            // true.
            get { return m_multiplier >= UpperBound; }
        }

        public bool IsLowest
        {
            get { return m_multiplier <= LowerBound; }
        }

        public double Multiplier
        {
            get { return (m_multiplier * 100); }
            set
            {
                // The percentage is converted to a factor and clamped: 150 becomes 1.5 and then
                // 1.3, so Multiplier reads back 130; 40 becomes 0.4 and then 0.5.
                m_multiplier = Math.Min(Math.Max(value / 100, LowerBound), UpperBound);
                RefreshFontSizes();
            }
        }

        private FontSize()
        {
            RefreshFontSizes();
        }

        public void RefreshFontSizes()
        {
            foreach (var kvp in m_baseValues)
            {
                // Overwriting the resource key lets elements that use it as a dynamic resource
                // pick up the new size, e.g. FontSizeNormal at 1.3 becomes 28.6.
                System.Windows.Application.Current.Resources[kvp.Key] = (m_multiplier * kvp.Value);
            }
        }

        private readonly IDictionary<string, double> m_baseValues = new Dictionary<string, double>
                                                                        {
                                                                            {"FontSizeVerySmall", 12},
                                                                            {"FontSizeSmall", 17},
                                                                            {"FontSizeNormal", 22},
                                                                            {"FontSizeLarge", 30},
                                                                        };

        private double m_multiplier = 1.0;
    }
}
