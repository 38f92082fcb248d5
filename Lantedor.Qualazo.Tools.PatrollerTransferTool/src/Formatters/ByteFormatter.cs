/*
 * Turns a byte count into short text for the user, dividing by 1024 up to the largest unit that
 * keeps the number at or above 1, e.g. 1,288,490,189 bytes gives "1.2 GB".
 */
using System;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Formatters
{
    public static class ByteFormatter
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        public static string FormatBytes(long bytes)
        {
            double value = bytes;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            return string.Format("{0:0.#} {1}", value, Units[unit]);
        }
    }
}
