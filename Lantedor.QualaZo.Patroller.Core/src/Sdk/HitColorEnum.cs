using System.Runtime.Serialization;

namespace Lantedor.QualaZo.Patroller.Core.Sdk
{
    /// <summary>
    /// Define the valid hit color options that can be triggered by the SDK consumer
    /// </summary>
    [DataContract]
    public enum HitColorEnum
    {
        /// <summary>
        /// Corresponds to System.Windows.Media.Colors.Red
        /// </summary>
        [EnumMember]
        Red,

        /// <summary>
        /// Corresponds to System.Windows.Media.Colors.OrangeRed
        /// </summary>
        [EnumMember]
        Orange,

        /// <summary>
        /// Corresponds to System.Windows.Media.Colors.Yellow
        /// </summary>
        [EnumMember]
        Yellow,

        /// <summary>
        /// Corresponds to System.Windows.Media.Colors.Green
        /// </summary>
        [EnumMember]
        Green,

        /// <summary>
        /// Corresponds to System.Windows.Media.Colors.Blue
        /// </summary>
        [EnumMember]
        Blue,

        /// <summary>
        /// Corresponds to System.Windows.Media.Colors.Purple
        /// </summary>
        [EnumMember]
        Purple,

        /// <summary>
        /// Corresponds to System.Windows.Media.Colors.Fuchsia
        /// </summary>
        [EnumMember]
        Fuchsia
    }
}
