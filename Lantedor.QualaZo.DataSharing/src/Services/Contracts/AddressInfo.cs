/*
 * Copies a street address into a serializable form and back. A null address is sent as empty
 * strings with civic number 0, and ToAddress always builds an Address, so a missing address
 * arrives as an empty one rather than as null.
 */
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Address information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    internal sealed class AddressInfo
    {
        #region Properties

        [DataMember(IsRequired = true)]
        public string BackwardIntersectionStreetName { get; set; }

        [DataMember(IsRequired = true)]
        public string City { get; set; }

        [DataMember(IsRequired = true)]
        public int CivicNumber { get; set; }

        [DataMember(IsRequired = true)]
        public string ForwardIntersectionStreetName { get; set; }

        [DataMember(IsRequired = true)]
        public string PostalCode { get; set; }

        [DataMember(IsRequired = true)]
        public string Street { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts an Address to this class.
        /// </summary>
        /// <param name="address">The address object.</param>
        public static AddressInfo BuildFromAddress(Address address)
        {
            // Null maps to placeholders instead of to a null member, since every member is marked
            // required.
            if (address == null)
            {
                return new AddressInfo
                {
                    BackwardIntersectionStreetName = string.Empty,
                    CivicNumber = 0,
                    City = string.Empty,
                    ForwardIntersectionStreetName = string.Empty,
                    PostalCode = string.Empty,
                    Street = string.Empty
                };
            }

            return new AddressInfo
            {
                BackwardIntersectionStreetName = address.BackwardIntersectionStreetName,
                CivicNumber = address.CivicNumber,
                City = address.City,
                ForwardIntersectionStreetName = address.ForwardIntersectionStreetName,
                PostalCode = address.PostalCode,
                Street = address.Street
            };
        }

        /// <summary>
        /// Converts this object to an Address object.
        /// </summary>
        /// <returns></returns>
        public Address ToAddress()
        {
            // Five of the six arguments are strings, so the compiler will not catch a swap. The
            // order must match the Address constructor: civic number, street, city, postal code,
            // then the backward and forward intersections.
            return new Address(CivicNumber, Street, City, PostalCode, BackwardIntersectionStreetName, ForwardIntersectionStreetName);
        }

        #endregion
    }
}
