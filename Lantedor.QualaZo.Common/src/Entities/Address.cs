/*
 * Holds a street address whose six values are set once by the constructor; the parameterless
 * constructor leaves the strings null and the civic number zero. Equals and GetHashCode compare
 * all six fields exactly, while IsSameBlockFace makes a looser match through UniformizeStreetName
 * that ignores civic number, city, postal code and which end of the block is forward. The ToString
 * overloads build the display text in order: civic number, street, block, then a city and postal
 * code tail.
 */
#region Using Directives

using System;
using System.Linq;
using System.Text;

#endregion

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    ///     Represents a street address.
    /// </summary>
    public class Address
    {
        #region Public Properties

        /// <summary>
        /// Gets the name of the backward intersection's street.
        /// </summary>
        public string BackwardIntersectionStreetName { get; }

        /// <summary>
        /// Gets the city.
        /// </summary>
        public string City { get; }

        /// <summary>
        /// Gets the civic number.
        /// </summary>
        /// <value>The civic number.</value>
        public int CivicNumber { get; }

        /// <summary>
        /// Gets the name of the forward intersection's street.
        /// </summary>
        public string ForwardIntersectionStreetName { get; }

        /// <summary>
        /// Gets the postal code.
        /// </summary>
        public string PostalCode { get; }

        /// <summary>
        /// Gets the name of the street.
        /// </summary>
        public string Street { get; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new, empty instance of the <see cref="Address" /> class.
        /// </summary>
        public Address()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Address" /> class.
        /// </summary>
        /// <param name="civicNumber">The civic number.</param>
        /// <param name="street">The name of the street.</param>
        /// <param name="city">The city.</param>
        /// <param name="postalCode">The postal code.</param>
        /// <param name="backwardIntersectionStreetName">Name of the backward intersection's street.</param>
        /// <param name="forwardIntersectionStreetName">Name of the forward intersection's street.</param>
        public Address(int civicNumber, string street, string city, string postalCode,
            string backwardIntersectionStreetName, string forwardIntersectionStreetName)
        {
            // Nothing is validated here: null or empty strings are stored as given, and every
            // other method handles a null value.
            CivicNumber = civicNumber;
            Street = street;
            City = city;
            PostalCode = postalCode;
            BackwardIntersectionStreetName = backwardIntersectionStreetName;
            ForwardIntersectionStreetName = forwardIntersectionStreetName;
        }
        #endregion

        #region Equality Members

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so a subclass instance never equals a plain
            // Address with the same fields, which keeps Equals symmetric.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            // obj is known to be a non-null Address here, so the protected overload can compare
            // its fields directly.
            return Equals((Address)obj);
        }
        #endregion

        #region Hashing

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Uses the same six fields as Equals, so equal addresses hash alike; a null string
            // adds 0, and multiplying by 397 before each XOR makes the field order matter.
            int hashCode = (BackwardIntersectionStreetName != null ? BackwardIntersectionStreetName.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (City != null ? City.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ CivicNumber;
            hashCode = (hashCode * 397) ^ (ForwardIntersectionStreetName != null ? ForwardIntersectionStreetName.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (PostalCode != null ? PostalCode.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (Street != null ? Street.GetHashCode() : 0);
            return hashCode;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Verifies if the comparable address targets the same block face as this.
        /// </summary>
        /// <param name="other">The other address.</param>
        /// <returns>True if the address is within the same block face.</returns>
        public bool IsSameBlockFace(Address other)
        {
            // The two intersections are sorted, so the pair compares without regard to direction:
            // forward "Oak" with backward "Elm" matches forward "Elm" with backward "Oak".
            var thisIntersections = new[]
            {
                UniformizeStreetName(ForwardIntersectionStreetName),
                UniformizeStreetName(BackwardIntersectionStreetName)
            }.OrderBy(s => s);
            // other must not be null, since its properties are read without a check.
            var otherIntersections = new[]
            {
                UniformizeStreetName(other.ForwardIntersectionStreetName),
                UniformizeStreetName(other.BackwardIntersectionStreetName)
            }.OrderBy(s => s);

            // Civic number, city and postal code play no part, so 12 and 40 on the same street
            // between the same two cross streets match; two addresses with no intersections match
            // on the normalized street alone, because null and empty both become "".
            return StringComparer.OrdinalIgnoreCase.Equals(UniformizeStreetName(Street), UniformizeStreetName(other.Street))
                   && thisIntersections.SequenceEqual(otherIntersections, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <param name="withCivicNumber">Flag indicating whether to show the civic number.</param>
        /// <param name="withStreetBlock">Flag indicating whether to show the street block.</param>
        /// <param name="multiline">Flag indicating whether to create the address as a multi line string.</param>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents this instance.
        /// </returns>
        public string ToString(bool withCivicNumber, bool withStreetBlock, bool multiline)
        {
            StringBuilder concatenatedAddress = new StringBuilder();
            // A civic number of 0 counts as absent, which is the value left by the parameterless
            // constructor.
            if (withCivicNumber && CivicNumber != 0)
            {
                concatenatedAddress.Append(CivicNumber).Append(" ");
            }

            concatenatedAddress.Append(Street);

            if (withStreetBlock)
            {
                // With both intersections the block reads " (Oak - Elm)"; with only one it reads "
                // (Oak)"; with neither nothing is added.
                if (!string.IsNullOrEmpty(BackwardIntersectionStreetName) && !string.IsNullOrEmpty(ForwardIntersectionStreetName))
                {
                    concatenatedAddress.AppendFormat(" ({0} - {1})", BackwardIntersectionStreetName, ForwardIntersectionStreetName);
                }
                else if (!string.IsNullOrEmpty(BackwardIntersectionStreetName))
                {
                    concatenatedAddress.AppendFormat(" ({0})", BackwardIntersectionStreetName);
                }
                else if (!string.IsNullOrEmpty(ForwardIntersectionStreetName))
                {
                    concatenatedAddress.AppendFormat(" ({0})", ForwardIntersectionStreetName);
                }
            }

            // Whitespace-only values count as blank, so no trailing comma or line break is added
            // when there is no tail.
            if (string.IsNullOrWhiteSpace(City)
                && string.IsNullOrWhiteSpace(PostalCode))
            {
                return concatenatedAddress.ToString();
            }

            var separator = ", {0}";
            // In multiline mode the line break takes the place of the leading comma: "12 Elm St"
            // then "Springfield, A1B" on the next line instead of "12 Elm St, Springfield, A1B".
            if (multiline)
            {
                separator = "{0}";
                concatenatedAddress.AppendLine();
            }

            if (!string.IsNullOrWhiteSpace(City))
            {
                concatenatedAddress.AppendFormat(separator, City);
                if (!string.IsNullOrWhiteSpace(PostalCode))
                {
                    concatenatedAddress.AppendFormat(", {0}", PostalCode);
                }
            }
            else
            {
                // Reached only when City is blank, and PostalCode is then known not to be blank
                // because of the earlier return.
                concatenatedAddress.AppendFormat(separator, PostalCode);
            }

            return concatenatedAddress.ToString();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // The default text shows the civic number but not the block, on one line.
            return ToString(true, false, false);
        }
        #endregion

        /// <summary>
        /// Determines whether the specified address is equal to this instance.
        /// </summary>
        /// <param name="other">The other address to compare with.</param>
        /// <returns>true if the specified address is equal; otherwise, false.</returns>
        protected bool Equals(Address other)
        {
            // Exact, case-sensitive comparison of every field, stricter than IsSameBlockFace;
            // other must be non-null, which Equals(object) guarantees before calling.
            return string.Equals(BackwardIntersectionStreetName, other.BackwardIntersectionStreetName)
                   && string.Equals(City, other.City)
                   && CivicNumber == other.CivicNumber
                   && string.Equals(ForwardIntersectionStreetName, other.ForwardIntersectionStreetName)
                   && string.Equals(PostalCode, other.PostalCode)
                   && string.Equals(Street, other.Street);
        }

        /// <summary>
        /// Removes leading and trailing &quot; &quot; and replace -by " " in street name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The uniformized name.</returns>
        private static string UniformizeStreetName(string name)
        {
            // Null becomes "", only spaces are trimmed, and hyphens turn into spaces, so
            // "Elm-Park" and " Elm Park " normalize to the same "Elm Park".
            return (name ?? string.Empty).Trim(' ').Replace("-", " ");
        }
    }
}
