using Lantedor.QualaZo.Resource.Images;

namespace Lantedor.QualaZo.Common.Runtime
{
    /// <summary>
    /// This attributes declares additional Fields for Enumeration&lt;T&gt;.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class EnumerationAttribute : System.Attribute
    {
        #region Properties

        /// <summary>
        /// Gets or sets the path to large image source.
        /// </summary>
        public LargeImage LargeImage { get; set; }

        /// <summary>
        /// Gets or sets the priority (for sorting)
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Gets or sets the name to display.
        /// </summary>
        public int ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the description of the entity.
        /// </summary>
        public int ResourceIdDetails { get; set; }

        /// <summary>
        /// Gets or sets the path to small image source.
        /// </summary>
        public SmallImage SmallImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether or not this type is visible.
        /// </summary>
        public bool Visible { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// constructor.
        /// </summary>
        public EnumerationAttribute()
        {
            Visible = true;
            ResourceId = -1;
            ResourceIdDetails = -1;
            Priority = -1;
            SmallImage = SmallImage.None;
            LargeImage = LargeImage.None;
        }

        #endregion
    }
}
