using Lantedor.QualaZo.CurbSense.Enumerations;

namespace Lantedor.QualaZo.CurbSense.Entities
{
    /// <summary>
    /// Extension methods for <see cref="ImageResolution"/>.
    /// </summary>
    public static class ImageResolutionExtensions
    {
        /// <summary>
        /// Converts an enum from <see cref="Client.Generated.Models.ImageResolution"/>.
        /// Use a switch statement to make it easier to generate C# code that matches the name of enum constants.
        /// </summary>
        public static ImageResolution FromModelString(this string modelString)
        {
            // The match is exact and case sensitive. An unknown, null or differently cased value
            // falls back to Default instead of throwing.
            switch (modelString)
            {
                case "High":
                    return ImageResolution.High;
                case "Medium":
                    return ImageResolution.Medium;
                case "Low":
                    return ImageResolution.Low;
                default:
                    return ImageResolution.Default;
            }
        }
    }
}
