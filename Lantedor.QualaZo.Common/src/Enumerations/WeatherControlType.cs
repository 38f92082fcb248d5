#region Using Directives


#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describes the type of weather condition
    /// </summary>
    public enum WeatherControlType
    {
        /// <summary>
        /// Sunny weather
        /// </summary>
        Sunny,

        /// <summary>
        /// Cloudy weather
        /// </summary>
        Cloudy,

        /// <summary>
        /// Weather control is off
        /// </summary>
        WeatherControlOff
    }
}
