/*
 * Turns elapsed seconds and metre counts into short text that DurationCalculator and
 * DistanceCalculator store in metadata.
 */
using System;
using System.Text;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class Util
    {
        internal static string FormatElapsedTime(double sec)
        {
            // The value is rounded to whole seconds before splitting. Example: 3725.4 becomes
            // 3725, which gives "1h2m5s". Zero hours or minutes are left out, but seconds are
            // always written, so 3600 gives "1h0s".
            int secAsInt = (int)Math.Round(sec);
            int hr = secAsInt / 3600;
            int min = (secAsInt % 3600) / 60;
            int secFraction = secAsInt % 60;

            StringBuilder strBuff = new StringBuilder();
            if (hr > 0)
            {
                strBuff.Append(hr);
                strBuff.Append("h");
            }
            if (min > 0)
            {
                strBuff.Append(min);
                strBuff.Append("m");
            }
            strBuff.Append(secFraction);
            strBuff.Append("s");

            return strBuff.ToString();
        }

        internal static string FormatDistance(uint distM)
        {
            // The bound is strict: 1000 gives "1000m", while 1500 gives "1.5km" with one decimal.
            if (distM > 1000)
            {
                double distKm = ((double)distM) / 1000.0;
                return distKm.ToString("0.0") + "km";
            }
            else
            {
                return distM + "m";
            }
        }
    }
}
