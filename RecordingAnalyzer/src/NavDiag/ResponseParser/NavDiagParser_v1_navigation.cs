/*
 * Reads the navigation response into a NavigationData by position, taking thirteen fields in the
 * order shown in the sample. The time stays as the raw field text, while the coordinates and
 * motion values become doubles and the counts and states become unsigned integers.
 */
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    ///
    /// Parses the Nav diagnostic HTTP GET response for v1/navigation
    ///
    internal class NavDiagParser_v1_navigation : BaseNavDiagParser
    {
        public NavDiagParser_v1_navigation()
        {

        }

        public override string GetURI()
        {
            return "/v1/navigation";
        }

        /*
         HTTP response to parse:
count: 1
interval: 1.026r
---
nav_time=2016-08-08+16%3A47%3A13.000+GMT
longitude=12.345678901234567
latitude=45.678901234567891
altitude=97.459999999999994
speed=16.664505407399046
heading=105.51220601424812
distance=100
direction=9
ignition_state=2
mobility_state=2
fix_type=0
number_sv=0
nav_state=6
         */

        public override object ParseResponse(string httpResponse)
        {
            // Step 1 - split string into fields
            string[] fields = SplitFields(httpResponse);

            // Step 2 - Retrieve values and store them in an instance of navigation data
            NavigationData navigationData = new NavigationData();
            // Each read advances i, so adding or removing a line shifts every later field.
            int i = 0;
            // Kept as the raw text, which in the sample is still URL-encoded, e.g. %3A for colons.
            navigationData.NavTime = GetField(fields, i++);
            navigationData.Longitude = ParseDouble(GetField(fields, i++));
            navigationData.Latitude = ParseDouble(GetField(fields, i++));
            navigationData.Altitude = ParseDouble(GetField(fields, i++));
            navigationData.Speed = ParseDouble(GetField(fields, i++));
            navigationData.Heading = ParseDouble(GetField(fields, i++));
            navigationData.Distance = ParseUInt(GetField(fields, i++));
            navigationData.Direction = ParseUInt(GetField(fields, i++));
            navigationData.IgnitionState = ParseUInt(GetField(fields, i++));
            navigationData.MobilityState = ParseUInt(GetField(fields, i++));
            navigationData.FixType = ParseUInt(GetField(fields, i++));
            navigationData.NumberSV = ParseUInt(GetField(fields, i++));
            navigationData.NavState = ParseUInt(GetField(fields, i++));

            return navigationData;
        }
    }
}
