namespace Lantedor.QualaZo.Common.Facades
{
    using System;
    using Lantedor.Geometry;

    /// <summary>
    /// Provides information about a change of the patroller position.
    /// </summary>
    public class PatrollerPosition
    {
        #region Public Properties

        /// <summary>
        /// Gets the address, if it was requested, at the time of the change.
        /// </summary>
        public string Address { get; protected set; }

        /// <summary>
        /// Gets the name of the cross street at the patroller's current location if  one could be found, otherwise empty.
        /// </summary>
        public string FromStreet { get; protected set; }

        /// <summary>
        /// Gets the unique identifier of this data point.
        /// </summary>
        public Guid Id { get; protected set; }

        /// <summary>
        /// Gets the location of the patroller.
        /// </summary>
        public Coordinate Location { get; protected set; }

        /// <summary>
        /// Gets the heading of the patroller.
        /// </summary>
        public float PatrollerHeading { get; protected set; }

        /// <summary>
        /// Gets the speed of the patroller.
        /// </summary>
        public float PatrollerSpeed { get; protected set; }

        /// <summary>
        /// Gets the timestamp at which this location was captured, in timezone configured on the patroller.
        /// </summary>
        public DateTime Timestamp { get; protected set; }

        /// <summary>
        /// Gets the name of the cross street at a location one meter behind the patroller if a location one meter behind could be extrapolated and a cross street could be found, otherwise empty.
        /// </summary>
        public string ToStreet { get; protected set; }

        #endregion Public Properties
    }
}
