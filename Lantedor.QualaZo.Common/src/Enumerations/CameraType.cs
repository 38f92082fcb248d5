#region Using Directives


#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describes various camera types.
    /// </summary>
    public enum CameraType
    {
        /// <summary>
        /// Messoa Camera C251A
        /// </summary>
        MessoaC251A,

        /// <summary>
        /// Axis p3905-RMK II
        /// </summary>
        AxisP3905RMKII,

        /// <summary>
        /// Axis camera
        /// </summary>
        Axis
    }
}
