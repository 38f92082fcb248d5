using System.Runtime.Serialization;

using Lantedor.Geolocation;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Heading information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    internal sealed class HeadingInfo
    {
        #region Properties

        [DataMember(IsRequired = true)]
        public double Degree { get; set; }

        #endregion

        #region public methods

        /// <summary>
        /// Converts an Heading object to this class.
        /// </summary>
        /// <param name="heading">The Heading object.</param>
        /// <returns></returns>
        public static HeadingInfo FromHeading(Heading heading)
        {
            // Heading is dereferenced without a null check, so callers must pass a heading;
            // PositionInfo passes a zero-degree heading when the position is null.
            return new HeadingInfo
            {
                Degree = heading.Degree
            };
        }

        /// <summary>
        /// Converts this class to a en Heading object.
        /// </summary>
        /// <returns></returns>
        public Heading ToHeading()
        {
            return new Heading(Degree);
        }

        #endregion
    }
}
