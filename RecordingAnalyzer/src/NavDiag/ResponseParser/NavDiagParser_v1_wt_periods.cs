/*
 * Decodes the wheel-tick period response, a single field of hex text, into 16-bit values held in
 * one array owned by the parser. ParseResponse returns null when the response has no fields, more
 * than one field, or an empty field. Otherwise ConvertHexStringToUShorts fills the shared array
 * four characters per value, and the result records how many entries are valid.
 */
using System;
using System.Reflection;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_wt_periods : BaseNavDiagParser
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // The max number of WT periods (16-bit values) held in the array
        public const int MAX_WT_PERIODS_LEN = 1024;

        // The array to hold WT periods
        ushort[] _wtPeriodsArray = new ushort[MAX_WT_PERIODS_LEN];

        public NavDiagParser_v1_wt_periods() {}

        public override string GetURI()
        {
            return "/v1/wt-periods";
        }
    /*
6,403,403,"/v1/wt-periods",405,"1b0c1b45" <-- (the "wt-periods" csv key actually comes with param)

HTTP response to parse:
count: 1
interval: 1.009r
---
1b0c1b45
     */
        public override object ParseResponse(string httpResponse)
        {
            // Step 1 - split string into fields
            string[] fields = SplitFields(httpResponse);

            // Remains null unless exactly one non-empty field is present.
            WtPeriodsData result = null;

            if(fields.Length == 0)
            {
                // No data in this string
                LOGGER.Debug("No data");
            }
            else if(fields.Length == 1)
            {
                // Try parsing as period data
                if(!string.IsNullOrEmpty(fields[0]))    // Empty string means period has not been loaded, don't bother log any warning
                {
                    int idxMaxValue = 0;
                    result = new WtPeriodsData();
                    // Every result shares this parser's one array, so a later call overwrites the
                    // values seen through earlier results; only the first WtPeriodsLength entries
                    // belong to this call.
                    result.WtPeriodsArray = _wtPeriodsArray;
                    result.WtPeriodsLength = ConvertHexStringToUShorts(fields[0], result.WtPeriodsArray, out idxMaxValue);
                }
            }
            else
            {
                if(LOGGER.IsDebugEnabled)
                {
                    LOGGER.Debug("Unexpected number of fields received in query response, expected 1, actual " + fields.Length);
                }
            }

            return result;
        }

        private static int ConvertHexStringToUShorts(string hexString, ushort[] outBuffer, out int indexMaxValue)
        {
            int len = hexString.Length;

            // Only logged; leftover characters after the last full group of four are ignored.
            if(len % 4 != 0)
            {
                if (LOGGER.IsDebugEnabled)
                {
                    LOGGER.Debug("Input string length not a multiple of 4: actual=" + len);
                }
            }

            // Example: the sample "1b0c1b45" gives 2 values, 0x1b0c = 6924 and 0x1b45 = 6981.
            int numUShorts = len / 4;

            if(numUShorts > outBuffer.Length)
            {
                LOGGER.Warn("outBuffer too small, discarding " + (numUShorts - outBuffer.Length) + " ushorts");
                // With the 1024-entry array, only the first 4096 characters are converted.
                numUShorts = outBuffer.Length;
            }

            int maxValue = 0;
            indexMaxValue = 0;
            for (int i = 0; i < numUShorts; i++)
            {
                // Builds each value from four characters, most significant first, shifting 4 bits
                // between them.
                int value = HexCharToInt(hexString[i * 4]);
                value <<= 4;
                value |= HexCharToInt(hexString[i * 4 + 1]);
                value <<= 4;
                value |= HexCharToInt(hexString[i * 4 + 2]);
                value <<= 4;
                value |= HexCharToInt(hexString[i * 4 + 3]);
                outBuffer[i] = (ushort)value;

                // The strict comparison keeps the first position of the largest value; an all-zero
                // input leaves the index at 0.
                if(value > maxValue)
                {
                    maxValue = value;
                    indexMaxValue = i;
                }
            }

            return numUShorts;
        }

        /// <summary>
        /// Returns a value from 0 to 15 for either case. Any other character throws, which aborts
        /// the ParseResponse call.
        /// </summary>
        private static int HexCharToInt(char ch)
        {
            if (ch >= '0' && ch <= '9') return ch - '0';
            if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
            if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
            throw new Exception("Not a hex char: '" + ch + "'");
        }
    }
}
