using System;
using System.Drawing;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;

using GdiColor = System.Drawing.Color;
using WpfColor = System.Windows.Media.Color;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Class that represents a unit.
    /// </summary>
    [Serializable]
    public sealed class Unit
    {
        #region Constants

        /// <summary>
        /// Unit with a null GUID.
        /// This is used by units that own their resources(hit list, options list, etc.).
        /// </summary>
        public static Unit UnknownUnit
        {
            get
            {
                // Each access builds a new instance, so changing Name or PatrollerType on it never
                // affects later callers. It still equals any other unit with an empty GUID,
                // because equality uses only UnitId.
                return new Unit(Guid.Empty, "Unknown", GdiColor.Blue, PatrollerSubType.None);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the unit color.
        /// </summary>
        /// <value>The unit color.</value>
        public GdiColor Color { get; private set; }

        /// <summary>
        /// Gets the color as a WPF color struct.
        /// </summary>
        /// <value>The WPF color struct.</value>
        public WpfColor ColorWPF { get { return WpfColor.FromArgb(this.Color.A, this.Color.R, this.Color.G, this.Color.B); } }

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        /// <value>The name of the unit.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the the patroller type
        /// </summary>
        /// <value>The patroller type.</value>
        public PatrollerSubType PatrollerType { get; set; }

        /// <summary>
        /// Gets what the unit is used for.
        /// </summary>
        public UsageFlags UsageFlags { get; private set; }

        /// <summary>
        /// Gets the unit Id.
        /// </summary>
        /// <value>The unit Id.</value>
        public Guid UnitId { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Unit"/> class.
        /// </summary>
        /// <param name="unitId">The unit Id.</param>
        /// <param name="name">The unit name.</param>
        /// <param name="color">The unit's color.</param>
        /// <param name="patrollerSubtype">The patroller type.</param>
        public Unit(Guid unitId, string name, GdiColor color, PatrollerSubType patrollerSubtype)
        {
            this.UnitId = unitId;
            // Only this constructor normalizes the name. The public Name setter and the default
            // constructor store the value exactly as given.
            this.Name = StringExtension.Normalize(name);
            this.Color = color;
            this.PatrollerType = patrollerSubtype;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unit"/> class.
        /// </summary>
        /// <param name="pName">The unit name.</param>
        /// <param name="unitId">The unit Id.</param>
        public Unit(string pName, Guid unitId)
            : this(unitId, pName, GdiColor.Blue, PatrollerSubType.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unit"/> class for a settings unit.
        /// </summary>
        /// <param name="unitId">The unit Id.</param>
        /// <param name="name">The unit name.</param>
        /// <param name="usageFlags">What the unit is used for.</param>
        public Unit(Guid unitId, string name, UsageFlags usageFlags)
            : this(unitId, name, GdiColor.Blue, PatrollerSubType.None)
        {
            this.UsageFlags = usageFlags;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Unit()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>
        /// <c>true</c> if the specified object  is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            Unit unit = obj as Unit;
            if (unit != null)
            {
                // Identity is UnitId alone; units with different names, colours or types still
                // compare equal when their ids match.
                return UnitId.Equals(unit.UnitId);
            }
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Consistent with Equals. Hashing does not depend on mutable members, so units stay
            // findable in hash sets after Name or PatrollerType changes.
            return UnitId.GetHashCode();
        }

        #endregion
    }
}
