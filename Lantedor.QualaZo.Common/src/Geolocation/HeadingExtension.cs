using System.Globalization;
using System.Xml;

// ReSharper disable once CheckNamespace
namespace Lantedor.QualaZo.Common.Geolocation
{
    /// <summary>
    /// Geolocation.Heading extension for the Common library.
    /// </summary>
    public static class HeadingExtension
    {
        /// <summary>
        /// This method parses the string and converts it into Lantedor.Geolocation.Heading object. A heading of 0 is returned when the string cannot be parsed.
        /// </summary>
        /// <param name="pXmlString"> Xml string</param>
        /// <returns>Deserialised heading. </returns>
        public static Lantedor.Geolocation.Heading Parse(string pXmlString)
        {
            // TryParse leaves the value at 0 when the string is null, empty or not a number, so a
            // bad input yields a heading of 0 rather than an exception. It parses with the invariant
            // culture, so "12.5" reads the same whatever the machine's locale.
            double parsedValue;
            double.TryParse(pXmlString, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedValue);

            return new Lantedor.Geolocation.Heading(parsedValue);
        }
    }
}
