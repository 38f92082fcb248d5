/*
 * Carries one odometry reading to event handlers, with a flag that tells whether it is an
 * initialization reading. The single-argument constructor chains to the two-argument one with
 * false, so only callers that mark startup readings pass the flag.
 */
using Lantedor.QualaZo.Common.Sensors;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    /// <summary>
    /// This class is public, unlike the internal GPS counterpart, and serializing it also
    /// serializes the stored odometry object.
    /// </summary>
    [Serializable]
    public sealed class OdometryEventArgs : EventArgs
    {
        /// <summary>
        /// Odometry initialization flag.
        /// </summary>
        public bool Initialization { get; private set; }

        /// <summary>
        /// Odometry event args.
        /// </summary>
        public Odometry Odometry { get; private set; }

        /// <summary>
        /// Create an instance of <see cref="OdometryEventArgs"/> object.
        /// </summary>
        /// <param name="pOdometry"> Odometry object. </param>
        public OdometryEventArgs(Odometry pOdometry) :
            this(pOdometry, false)
        {
        }

        /// <summary>
        /// Create an instance of <see cref="OdometryEventArgs"/> object.
        /// </summary>
        /// <param name="pOdometry"> Odometry object. </param>
        /// <param name="pInitialization"> Odometry initialization flag. </param>
        public OdometryEventArgs(Odometry pOdometry, bool pInitialization)
        {
            // The setters are private, so these assignments fix both values for the life of the
            // instance.
            Odometry = pOdometry;
            Initialization = pInitialization;
        }
    }
}
