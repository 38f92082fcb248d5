/*
 * Decodes a reply holding one string of hex digits into 16-bit wheel-tick periods in a fixed,
 * reused buffer, and records how many were read and where the largest is. BeforeParse resets only
 * the count; Parse then accepts exactly one non-empty field and passes it to
 * ConvertHexStringToUShorts, which builds each value from four digits via HexCharToInt.
 * IndexMaxWtPeriods keeps its previous value when nothing is parsed.
 */
using System;

using log4net;

using NavigationDiagnostics.Infrastructure;


namespace NavigationDiagnostics.Models
{
    public class WheelTickPeriodsModel : INavigationField
    {
        public string Uri { get; } = "v1/wt-periods";

        public bool Enabled { get; set; } = true;

        public const int MAX_WT_PERIODS_LEN = 1024;
        /// <summary>
        /// Allocated once and overwritten in place, so only the first WtPeriodsLength entries
        /// belong to the latest parse.
        /// </summary>
        public ushort[] WtPeriodsArray { get; private set; } = new ushort[MAX_WT_PERIODS_LEN];

        private static readonly ILog LOGGER = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public int WtPeriodsLength { get; private set; }
        public int IndexMaxWtPeriods { get; private set; }

        public void BeforeParse()
        {
            // Resetting here means an empty or rejected reply leaves the count at 0 rather than
            // the previous one.
            WtPeriodsLength = 0;
        }

        public void Parse(String[] data)
        {
            if (data.Length == 0)
            {
                LOGGER.Debug("No data");
                return;
            }

            if (data.Length == 1)
            {
                if (!string.IsNullOrEmpty(data[0]))
                {
                    int indexMaxValue;
					WtPeriodsLength = ConvertHexStringToUShorts(data[0], WtPeriodsArray, out indexMaxValue);
                    IndexMaxWtPeriods = indexMaxValue;
                }
            }
            else
            {
                if (LOGGER.IsDebugEnabled)
                {
                    LOGGER.Debug("Unexpected number of fields received in query response, expected 1, actual " + data.Length);
                }
            }
        }

		// Returns number ushorts converted.  indexMaxValue is the array index
        // of the wt-period with the largest value.
        private static int ConvertHexStringToUShorts(string hexString, ushort[] outBuffer, out int indexMaxValue)
        {
            var len = hexString.Length;
            if (((len % 4) != 0) && LOGGER.IsDebugEnabled)
            {
                LOGGER.Debug("Input string length not a multiple of 4: actual=" + len);
            }

            // Integer division drops a partial group: a 10-digit string yields 2 values and
            // ignores its last 2 digits.
            int numUshortToConvert = len/4;

            if (numUshortToConvert > outBuffer.Length)
            {
                LOGGER.Warn("outBuffer too small, discarding " + (numUshortToConvert - outBuffer.Length) + " ushorts");
                numUshortToConvert = outBuffer.Length;
            }

            // The strict greater-than keeps the first index on ties and leaves index 0 when every
            // value is 0.
            int maxValue = 0;
            indexMaxValue = 0;
            for (int i = 0; i < numUshortToConvert; i++)
            {
                // Digits are big-endian within a group: "1A2F" gives ((1*16+10)*16+2)*16+15 =
                // 6703; four digits top out at 65535, so the cast keeps the value whole.
                int period = HexCharToInt(hexString[i*4]);
                period = (period << 4) | HexCharToInt(hexString[i*4+1]);
                period = (period << 4) | HexCharToInt(hexString[i*4+2]);
                period = (period << 4) | HexCharToInt(hexString[i*4+3]);
                outBuffer[i] = (ushort) period;
                if (period > maxValue)
                {
                    maxValue = period;
                    indexMaxValue = i;
                }
            }

            return numUshortToConvert;
        }
        
        private static int HexCharToInt(char ch)
        {
            if ((ch >= '0') && (ch <= '9'))
            {
                return ch - '0';
            }

            if ((ch >= 'a') && (ch <= 'f'))
            {
                return (ch - 'a') + 10;
            }

            if ((ch >= 'A') && (ch <= 'F'))
            {
                return (ch - 'A') + 10;
            }

            // This exception ends the parse partway, after earlier values are already written.
            throw new Exception("Not a hex char: '" + ch + "'");
        }

        public string GetAggregateData()
        {
            return null;
        }
    }
}
