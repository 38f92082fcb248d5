/*
 * Counts configuration-message records and stores the counts as metadata properties when
 * processing closes. Initialize zeroes the total and replaces both tables. Process updates the
 * tables for every record that casts to CfgMsg and ignores all other records. Close writes one
 * total, plus one property for each message type seen, split into requests and responses. Message
 * types that never appear get no property at all.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Collections.Generic;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxCfgMsgReporter : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const String PROP_KEY_CFGMSG_COUNT = "ubx_cfg_msg.count";
        /// <summary>
        /// The {0:X4} placeholder renders the combined key as four upper-case hex digits, so key
        /// 0x0107 gives "ubx_cfg_msg_request.0x0107.count".
        /// </summary>
        private const String PROP_KEY_COUNT_PER_CFGMSG_REQ = "ubx_cfg_msg_request.0x{0:X4}.count";
        private const String PROP_KEY_COUNT_PER_CFGMSG_RSP = "ubx_cfg_msg_response.0x{0:X4}.count";

        private uint _msgTotalCount;
        /// <summary>
        /// Keyed by the class and id pair packed into one int; the value is the number of records
        /// seen for that pair.
        /// </summary>
        private Dictionary<int, int> msgTypeCountRequest = new Dictionary<int, int>();
        private Dictionary<int, int> msgTypeCountResponse = new Dictionary<int, int>();

        public UbxCfgMsgReporter()
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            _msgTotalCount = 0;
            // The tables are rebuilt here as well as at construction, so a second Initialize
            // starts again from zero counts.
            msgTypeCountRequest = new Dictionary<int, int>();
            msgTypeCountResponse = new Dictionary<int, int>();
        }

        public override void Process()
        {
            CfgMsg data = _procCtxt.ParsedRecord as CfgMsg;
            if (data == null)
            {
                return;
            }
            _msgTotalCount++;
            
            // Class goes into the high byte and id into the low byte, so class 0x06 with id 0x01
            // gives 0x0601; distinct pairs stay distinct while both fit in a byte.
            int key = (data.msgClass << 8) + data.msgId;
            // A zero msgIdCfgSz is what separates a request from a response; the total above
            // counts both kinds.
            if (data.msgIdCfgSz == 0)
            {
                // Case CfgMsg request
                if (!msgTypeCountRequest.ContainsKey(key))
                {
                    msgTypeCountRequest.Add(key, 1);
                }
                else
                {
                    msgTypeCountRequest[key]++;
                }
            }
            else
            {
                // Case CfgMsg response
                if (!msgTypeCountResponse.ContainsKey(key))
                {
                    msgTypeCountResponse.Add(key, 1);
                }
                else
                {
                    msgTypeCountResponse[key]++;
                }
            }
        }

        public override void Close()
        {
            // Save total count of CfgMsg
            _metadata.PutProperty(PROP_KEY_CFGMSG_COUNT, _msgTotalCount.ToString());

            // Save counts per message type
            foreach (KeyValuePair<int,int> msgCount in msgTypeCountRequest)
            {
                _metadata.PutProperty(string.Format(PROP_KEY_COUNT_PER_CFGMSG_REQ, msgCount.Key), msgCount.Value.ToString());
            }

            foreach (KeyValuePair<int,int> msgCount in msgTypeCountResponse)
            {
                _metadata.PutProperty(string.Format(PROP_KEY_COUNT_PER_CFGMSG_RSP, msgCount.Key), msgCount.Value.ToString());
            }

            base.Close();
        }
    }
}
