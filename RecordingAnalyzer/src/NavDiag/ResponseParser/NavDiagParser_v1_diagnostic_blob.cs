/*
 * Turns the blob history response into a BlobData list, treating every run of four consecutive
 * fields as one event. Each group is read as date, time, hex event id and context, in that order.
 * The numeric index in the keys is not used, so the sample above yields four separate items.
 */
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_blob : BaseNavDiagParser
    {
        public NavDiagParser_v1_diagnostic_blob()
        {
        }

        // HTTP response to parse:
        // count: 1
        // interval: 1.026r
        // ---
        // // First blob is optional, so this is we can get a response with either entry
        // blob_history.0.datetime=03/11/2016
        // blob_history.0.datetime=06:20:09
        // blob_history.0.id=0x003f0880
        // blob_history.0.context=Boot
        // blob_history.0.datetime=03/11/2016
        // blob_history.0.datetime=06:21:52
        // blob_history.0.id=0x50017109
        // blob_history.0.context=Solid+State+Drive+Data+Verification+Failed:++Formatting
        // blob_history.0.datetime=03/11/2016
        // blob_history.0.datetime=06:21:52
        // blob_history.0.id=0x50000702
        // blob_history.0.context=NAND+Chip+2+Block+508+Page+2+External+Address+0x2001fe02
        // // Second blob
        // blob_history.1.datetime=03/11/2016
        // blob_history.1.datetime=06:22:08
        // blob_history.1.id=0x50008301
        // blob_history.1.context=Block+0+Page+2802+Internal+Address+0x00050001

        public override string GetURI()
        {
            return "/v1/diagnostic/blob";
        }

        public override object ParseResponse(string httpResponse)
        {
            // Step 1 - split string into fields
            string[] fields = SplitFields(httpResponse);

            // Step 2 - Retrieve values and store them in an instance of BlobData
            BlobData result = new BlobData();
            int i = 0;

            // Only complete groups of four are read. For example, nine fields give two items, and
            // the ninth field is ignored.
            while((i + 4) <= fields.Length)
            {
                BlobItem blob = new BlobItem
                {
                    date = GetField(fields, i++),
                    time = GetField(fields, i++),
                    eventId = ParseHexUInt(GetField(fields, i++)),
                    context = GetField(fields, i++)
                };

                result.BlobList.Add(blob);
            }

            return result;
        }
    }
}
