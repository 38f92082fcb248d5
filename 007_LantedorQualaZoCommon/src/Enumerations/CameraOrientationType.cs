#region Using Directives


#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describes the orientation of the camera relative to the vehicle
    /// </summary>
    public enum CameraOrientationType
    {
        /// <summary>
        /// &quot;Right&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_FRONT_RIGHT")]
        Right,

        /// <summary>
        /// &quot;Left&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_FRONT_LEFT")]
        Left,

        /// <summary>
        /// &quot;None&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        None,

        /// <summary>
        /// &quot;Front Center&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_FRONT_CENTER")]
        FrontCenter,

        /// <summary>
        /// &quot;Rear Left&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_REAR_LEFT")]
        RearLeft,

        /// <summary>
        /// &quot;Rear Right&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_REAR_RIGHT")]
        RearRight,

        /// <summary>
        /// &quot;Rear Center&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_REAR_CENTER")]
        RearCenter,

        /// <summary>
        /// &quot;Roof&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        Roof,

        Front,

        Rear,

        RightFront,

        RightRear,

        /// <summary>
        /// Both sides: no restriction on the camera side.
        /// </summary>
        Both
    }
}
