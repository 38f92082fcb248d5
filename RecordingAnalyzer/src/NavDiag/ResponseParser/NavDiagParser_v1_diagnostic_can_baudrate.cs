/*
 * Parses the reply from the CAN baud-rate index setup path into a CanBaudrate.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_can_baudrate : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_can_baudrate()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/can/baudrate-index";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var canBaudrate = new CanBaudrate();
            // The first field is stored as an unsigned index, not as a rate in bits per second.
            canBaudrate.baudrateIdx = ParseUInt(GetField(aryFieldsAsStr, 0));
            return canBaudrate;
        }
    }
}
