using System;
using System.Collections.Generic;
using System.Linq;

using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Core
{
    public static class ApplicationCommonExtension
    {
        /// <summary>
        /// Finds all of the orientations present among all of the LPR cameras.
        /// </summary>
        /// <param name="provider">A <see cref="ICameraImageProvider"/>.</param>
        /// <returns>All of the orientations found, or null if there is no plate reader information.</returns>
        public static List<CameraOrientationType> GetCameraOrientations(this ICameraImageProvider provider)
        {
            var plateReaderInfos = provider.PlateReaderInfos;
            // Null means no plate reader information; an empty list means readers exist but report
            // no orientation.
            if (plateReaderInfos == null)
                return null;

            var orientations = new List<CameraOrientationType>();
            foreach (var plateReader in plateReaderInfos)
            {
                // Null reader entries are skipped rather than failing the whole lookup.
                if (plateReader == null)
                    continue;

                foreach (var cameraOrientation in plateReader.CameraOrientations)
                {
                    // Duplicates are dropped, so each orientation appears at most once however
                    // many cameras share it.
                    if (!orientations.Contains(cameraOrientation))
                        orientations.Add(cameraOrientation);
                }
            }
            return orientations;
        }
        public static bool IsLeftRightMode(this ICameraImageProvider provider, int nbActiveLprCameras)
        {
            var orientations = provider.GetCameraOrientations();

            // Left/right mode needs exactly two active LPR cameras, whatever orientations are
            // configured.
            if (nbActiveLprCameras != 2 || orientations == null)
                return false;

            // The first two orientation options are for front facing cameras and the last two are for rear facing
            // cameras. Whenever we have more than one of thoses type, we are left right mode.
            return (orientations.Contains(CameraOrientationType.Left) || orientations.Contains(CameraOrientationType.RearLeft)) &&
                (orientations.Contains(CameraOrientationType.Right) || orientations.Contains(CameraOrientationType.RearRight))
                || (orientations.Contains(CameraOrientationType.Right) || orientations.Contains(CameraOrientationType.RearRight)) &&
                (orientations.Contains(CameraOrientationType.Left) || orientations.Contains(CameraOrientationType.RearLeft));
        }

        /// <summary>
        /// Converts a <see cref="TimeSpan"/> value to a <see cref="String"/> value.
        /// </summary>
        /// <param name="pValue">A <see cref="TimeSpan"/> value.</param>
        /// <param name="showSeconds">True if the seconds are to be shown in the output.</param>
        /// <returns>A <see cref="String"/> value.</returns>
        public static string ToString(this TimeSpan pValue, bool showSeconds)
        {
            // A zero duration gives an empty string rather than "0" minutes.
            if (TimeSpan.Zero == pValue)
            {
                return string.Empty;
            }

            // Hours appear whenever days do, even at zero, so 1 day 0 h 5 min reads as days, "0"
            // hours, "5" minutes; seconds are padded to two digits, e.g. 7 s shows as "07".
            return string.Format(
                "{0}{1}{2:0}{3} {4}",
                (pValue.Days > 0) ? string.Format("{0}{1} ", pValue.Days, Language.STE_SUFFIX_DAYS) : string.Empty,
                (pValue.Days > 0 || pValue.Hours > 0) ? string.Format("{0}{1} ", pValue.Hours, Language.STE_SUFFIX_HOURS) : string.Empty,
                pValue.Minutes, Language.STE_SUFFIX_MINUTES,
                (showSeconds) ? string.Format("{0:00}{1}", pValue.Seconds, Language.STE_SUFFIX_SECONDS) : string.Empty);
        }

    }
}
