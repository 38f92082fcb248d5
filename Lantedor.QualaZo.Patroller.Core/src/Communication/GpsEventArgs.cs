/*
 * Carries one GPS measure to event handlers, with a flag that marks it as an initialization
 * reading. The one-argument constructor chains to the two-argument one with false, so ordinary
 * readings never need the flag.
 */
using Lantedor.QualaZo.Common.Sensors;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    /// <summary>
    /// Serializing an instance also serializes the stored measure, so the measure's type must be
    /// serializable too.
    /// </summary>
    [Serializable]
    internal sealed class GpsEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the current gps measure.
        /// </summary>
        public GpsMeasure Gps { get; private set; }

        /// <summary>
        /// Gets if this is an initialization gps measure.
        /// </summary>
        public bool Initialization { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GpsEventArgs"/> class.
        /// </summary>
        /// <param name="pGps">The gps.</param>
        public GpsEventArgs(GpsMeasure pGps) :
            this(pGps, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GpsEventArgs"/> class.
        /// </summary>
        /// <param name="pGps">The gps.</param>
        /// <param name="pInitialization">If this is an initialization gps measure.</param>
        public GpsEventArgs(GpsMeasure pGps, bool pInitialization)
        {
            // These are the only writes to the private setters, so handlers get a pair that cannot
            // change after construction.
            Gps = pGps;
            Initialization = pInitialization;
        }
    }
}
