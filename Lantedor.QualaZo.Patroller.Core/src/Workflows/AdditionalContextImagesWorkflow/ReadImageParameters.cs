/*
 * Turns a capture sequence such as "A:5m B:-2.5s" into one capture association per part, each
 * telling when one camera's context image is due, and raises Ready once every association is
 * ready. Parts are separated by spaces; each is a camera letter A to D, a colon, a signed number
 * and an optional unit, m for distance (the default) or s for time. Distance parts get the patrol
 * speed and temporal baseline, and time parts fire at the baseline plus the given seconds. IsValid
 * checks a sequence with the same part rules without building anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Timers;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    public class ReadImageParameters : IDisposable
    {
        public enum CaptureUnits
        {
            Distance = 0,
            Time
        }
        private readonly List<ICameraCaptureAssociation> m_associations;
        private bool m_disposed;

        /// <summary>
        /// With no associations this is true, yet Ready is never raised, because only an
        /// association's Ready calls OnAssociationReady.
        /// </summary>
        public bool IsReady => m_associations.All(a => a.IsReady);
        /// <summary>
        /// Returns a new array on each call, so callers cannot change the internal list.
        /// </summary>
        public ICameraCaptureAssociation[] Times => m_associations.ToArray();

        public event EventHandler Ready;

        public ReadImageParameters(string listOfCamerasAndDistances, double patrollerSpeed,
            DateTime temporalBaseline, ITimerFactory timerFactory)
        {
            m_associations = Parse(listOfCamerasAndDistances, patrollerSpeed, temporalBaseline, timerFactory);
            m_associations.ForEach(a => a.Ready += OnAssociationReady);
        }

        /// <summary>
        /// Every association that becomes ready re-checks the whole set, so Ready is raised when
        /// the last one finishes.
        /// </summary>
        private void OnAssociationReady(object sender, EventArgs e)
        {
            if (IsReady)
                Ready?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Null or blank input, or any part that fails ParseSequencePart, gives false.
        /// </summary>
        static public bool IsValid(string captureSequence)
        {
            // Separate the capture parts
            var captureParts = SeparateSequenceParts(captureSequence);

            if (!captureParts.Any())
                return false;

            // Process the capture parts
            foreach (var part in captureParts)
            {
                if (!ParseSequencePart(part, out _, out _, out _))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Stops at the first invalid part but keeps the associations built before it. For example,
        /// "A:5m B:x C:3s" yields only A, and C is never read. An error is posted when nothing was
        /// built or a part failed; bad input never throws.
        /// </summary>
        static private List<ICameraCaptureAssociation> Parse(string listOfCamerasAndTriggers, double patrollerSpeed,
          DateTime temporalBaseline, ITimerFactory timerFactory)
        {
            var associations = new List<ICameraCaptureAssociation>();
            var hasError = false;

            // Separate the capture parts
            var captureParts = SeparateSequenceParts(listOfCamerasAndTriggers);

            // Process the capture parts
            foreach (var part in captureParts)
            {
                if (ParseSequencePart(part, out string cameraName, out double captureValue, out var captureUnits))
                {
                    switch (captureUnits)
                    {
                        case CaptureUnits.Distance:
                            var cameraCaptureAssociation = new DistanceCaptureAssociation(cameraName,
                              captureValue, patrollerSpeed, temporalBaseline, timerFactory);
                            associations.Add(cameraCaptureAssociation);
                            break;
                        case CaptureUnits.Time:
                            // Time parts are offsets from the baseline: with baseline T, "C:-2s"
                            // is due at T minus 2 s, which is usually already past and so ready at
                            // once.
                            associations.Add(new TimeCaptureAssociation(cameraName,
                              temporalBaseline.AddSeconds(captureValue), timerFactory));
                            break;
                    }
                }
                else
                {
                    hasError = true;
                    break;
                }
            }

            if (associations.Count == 0 | hasError)
            {
                MessageManager.This.PostError("Additional camera settings", "An invalid configuration has been detected. Additional context imaging workflow might be affected negatively.\n"
                                              + "Expected A:w B:x C:y D:z where w to z are either distances in meters or time delays in seconds (1.0m or 1.0s).\n"
                                              + "Got: " + listOfCamerasAndTriggers);
            }

            return associations;
        }

        /// <summary>
        /// Reached only with "m" or "s", since the pattern admits no other unit; "s" maps to Time
        /// and anything else to Distance.
        /// </summary>
        private static CaptureUnits ParseCaptureUnits(string captureUnits)
        {
            if (captureUnits.Equals("s", StringComparison.OrdinalIgnoreCase))
                return CaptureUnits.Time;

            captureUnits.Equals("m", StringComparison.OrdinalIgnoreCase);
            return CaptureUnits.Distance;
        }

        private static bool ParseSequencePart(string sequencePart, out string camera, out double value, out CaptureUnits units)
        {
            // Matches one letter A to D, a colon, an optional minus sign, digits with an optional
            // '.' or ',' separator, and an optional lowercase unit. The number may be empty, so
            // "A:" also matches the pattern.
            var match = Regex.Match(sequencePart, @"^([ABCD])\:(-?\d*(?:[\.,]\d*)?)(m|s)?$");
            camera = null;
            units = CaptureUnits.Distance;
            value = 0.0;
            if (match.Success)
            {
                camera = match.Groups[1].Value;
                units = match.Groups[3].Success ? ParseCaptureUnits(match.Groups[3].Value) : CaptureUnits.Distance;
                // The returned value comes from this invariant-culture parse, whose failure leaves
                // 0; validity is decided by the second parse below.
                double.TryParse(match.Groups[2].Value.Replace(',', '.'), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);

                // Skips the one-letter camera name and the colon, for example "B:-2.5s" gives
                // "-2.5s".
                var numberPart = match.Value.Substring(2);
                if (numberPart.Contains(".s") || numberPart.Contains(".m"))
                {
                    // Invalid format detected, abort the whole operation.
                    return false;
                }

                // The pattern is anchored, so a unit can only be the last character.
                if (numberPart.Contains("m") || numberPart.Contains("s"))
                {
                    // Remove the units if found, since there might be another '.' in the string.
                    numberPart = numberPart.Substring(0, numberPart.Length - 1);
                }

                // An empty number, as in "A:" or "A:m", fails here and rejects the part.
                if (!double.TryParse(numberPart, out double units_value))
                    return false;

                // Both units accept -15 to 15 inclusive: "B:-2.5s" passes, while "A:20m" fails.
                switch (units)
                {
                    case CaptureUnits.Distance:
                        return units_value >= -15 && units_value <= 15;
                    case CaptureUnits.Time:
                        return units_value >= -15 && units_value <= 15;
                }
            }
            return false;
        }

        /// <summary>
        /// Split capture sequence into parts.
        /// "A:25m B:50m C:75m D:100m" => ["A:25m", "B:50m", "C:75m", "D:100m"]
        /// </summary>
        /// <param name="captureSequence"></param>
        /// <returns></returns>
        private static string[] SeparateSequenceParts(string captureSequence)
        {
            // Only spaces separate parts, and repeated spaces leave no empty parts.
            return string.IsNullOrWhiteSpace(captureSequence) ? Array.Empty<string>() : captureSequence.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ReadImageParameters()
        {
            Dispose(false);
        }

        /// <summary>
        /// The finalizer path does nothing; explicit disposal unsubscribes from each association
        /// before disposing it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed || !disposing)
                return;

            m_disposed = true;
            m_associations.ForEach(a =>
            {
                a.Ready -= OnAssociationReady;
                a.Dispose();
            });
        }
    }
}
