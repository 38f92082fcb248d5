/*
 * Parses the vehicle-type setup reply into a VehicleType with one value.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_vehicle_type : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_vehicle_type()
        {
        }

        public override string GetURI()
        {
            return "/v1/setup/vehicle-type";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var vehicleType = new VehicleType();
            // The type code comes from the first field and is parsed as unsigned; any further
            // fields are ignored.
            vehicleType.vehicleType = ParseUInt(GetField(aryFieldsAsStr, 0));
            return vehicleType;
        }
    }
}
