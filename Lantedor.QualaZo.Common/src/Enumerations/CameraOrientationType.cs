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

        /// <summary>
        /// &quot;Default&quot; camera orientation, counted on the right side
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        Default,

        /// <summary>
        /// &quot;Incident&quot; camera orientation, counted on the left side
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        Incident,

        /// <summary>
        /// &quot;Unknown&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        Unknown,

        /// <summary>
        /// First camera of the left side (read fusion)
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        LeftZero,

        /// <summary>
        /// Second camera of the left side (read fusion)
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        LeftOne,

        /// <summary>
        /// Front camera of the right side
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        RightFront,

        /// <summary>
        /// Rear camera of the right side
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        RightRear,

        /// <summary>
        /// Front camera of the left side
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        LeftFront,

        /// <summary>
        /// Rear camera of the left side
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        LeftRear,

        /// <summary>
        /// Both sides: no restriction on the camera side.
        /// </summary>
        Both,

        /// <summary>
        /// &quot;Top&quot; camera orientation
        /// </summary>
        [EnumerationAttribute(ResourceId = "STE_LABEL_NONE", Visible = false)]
        Top
    }
}
