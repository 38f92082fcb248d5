namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// The arm/cameras mode
    /// </summary>
    public enum PatrollerLeftRightMode
    {
        /// <summary>
        /// No camera/arm mode is set
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Both the left and right cameras/arms are enabled
        /// </summary>
        Both = 0x01,

        /// <summary>
        /// Only the left camera/arm is enable
        /// </summary>
        Left = 0x02,

        /// <summary>
        /// Only the right camera/arm is enable
        /// </summary>
        Right = 0x03,
        /// <summary>
        /// A single camera/arm is enabled
        /// </summary>
        Single = 0x04,
    }
}
