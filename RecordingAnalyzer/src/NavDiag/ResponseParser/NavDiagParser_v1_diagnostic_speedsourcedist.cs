/*
 * Parses the reply from the speed-pulse source-type setup path into a SpeedDistSource.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_speedsourcedist : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_speedsourcedist()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/speedpulse/source-type";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var speedDistSource = new SpeedDistSource();
            // The source type is taken from the first field of the split reply and parsed as
            // unsigned; other fields are ignored.
            speedDistSource.speedDistSource = ParseUInt(GetField(aryFieldsAsStr, 0));
            return speedDistSource;
        }
    }
}
