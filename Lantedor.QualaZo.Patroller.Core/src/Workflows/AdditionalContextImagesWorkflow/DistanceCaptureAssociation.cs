/*
 * Schedules a capture for when a vehicle moving at speed km/h has covered distance metres past
 * baseline; at 36 km/h (10 m/s), 15 m gives baseline plus 1.5 s.
 */
using Lantedor.QualaZo.Common.Timers;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    internal class DistanceCaptureAssociation : TimeCaptureAssociation
    {
        public DistanceCaptureAssociation(string name, double distance, double speed, DateTime baseline,
            ITimerFactory timerFactory) : base(name, timerFactory)
        {
            const double kmhMsConversionRatio = 1000.0D / 3600.0;
            double speedInMeterSeconds = speed * kmhMsConversionRatio;

            // A speed of zero or less schedules the capture at baseline itself.
            var time = speedInMeterSeconds > 0 ? TimeSpan.FromSeconds(distance / speedInMeterSeconds) : TimeSpan.Zero;
            SetWhen(baseline + time);
        }
    }
}
