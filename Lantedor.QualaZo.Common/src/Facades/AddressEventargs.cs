using System;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// AddressEventargs arguments.
    /// </summary>
    public sealed class AddressEventargs : EventArgs
    {
        /// <summary>
        /// The address.
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// The location.
        /// </summary>
        public Coordinate? Location { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="address">Address.</param>
        /// <param name="location">location.</param>
        public AddressEventargs(string address, Coordinate? location)
        {
            // Location is nullable, so an address can be reported even when it has no resolved
            // coordinate.
            Address = address;
            Location = location;
        }
    }
}
