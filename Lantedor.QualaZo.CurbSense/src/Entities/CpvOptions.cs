using System.Text;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;

namespace Lantedor.QualaZo.CurbSense.Entities
{
    /// <summary>
    /// Central parking validation options for Document processing.
    /// </summary>
    public class CpvOptions
    {
        /// <summary>
        /// Constructor for CPV options.
        /// </summary>
        /// <param name="city">The city that holds details for validating read parking session.</param>
        /// <param name="telemetryInterval">The transmission interval for telemetries (heartbeat), most commonly ~15 minutes.</param>
        /// <param name="readsTtl">The time to live for reads, most commonly ~7 days.</param>
        /// <param name="quality">The image quality to process reads and detect defacing, when applicable to city.</param>
        /// <param name="resolution">The image resolution to process reads and detect defacing, when applicable to city.</param>
        public CpvOptions(CityModel city,
                                   System.TimeSpan telemetryInterval,
                                   System.TimeSpan readsTtl,
                                   uint quality,
                                   Enumerations.ImageResolution resolution)
        {
            // No value is validated. City may be null, and quality is stored even if it is above
            // 100.
            City = city;
            TelemetryTransmissionInverval = telemetryInterval;
            ReadsTimeToLive = readsTtl;
            ImageQualityPercent = quality;
            ImageResolution = resolution;
        }

        /// <summary>
        /// The city that holds details for validating read parking session.
        /// Can be null if CPV is disable or no city was set.
        /// </summary>
        public CityModel City
        {
            get;
        }

        /// <summary>The relative quality (as % where 100 is lossless) to be used when transcoding this image.</summary>
        public uint ImageQualityPercent
        {
            get;
        }

        /// <summary>The relative resolution to be used when transcoding this image.</summary>
        public Enumerations.ImageResolution ImageResolution
        {
            get;
        }

        /// <summary>
        /// The time to live for reads, most commonly ~7 days.
        /// </summary>
        public System.TimeSpan ReadsTimeToLive
        {
            get;
        }

        /// <summary>
        /// The transmission interval for telemetries (heartbeat), most commonly ~15 minutes.
        /// </summary>
        public System.TimeSpan TelemetryTransmissionInverval
        {
            get;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // The ?. operator keeps this working when City is null; the name then prints as empty
            // quotes.
            builder.AppendLine($"CityName = \"{City?.Name}\"");
            builder.AppendLine($"{nameof(TelemetryTransmissionInverval)} = \"{TelemetryTransmissionInverval}\"");
            builder.AppendLine($"{nameof(ReadsTimeToLive)} = \"{ReadsTimeToLive}\"");
            builder.AppendLine($"{nameof(ImageQualityPercent)} = \"{ImageQualityPercent}\"");
            // Append rather than AppendLine, so the text has no trailing newline.
            builder.Append($"{nameof(ImageResolution)} = \"{ImageResolution}\"");
            return builder.ToString();
        }
    }
}
