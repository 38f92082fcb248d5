/*
 * Holds a message class and ID with an optional six-byte config array. When the message had only
 * two bytes, config is null and msgIdCfgSz is 0.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    class CfgMsg
    {
        public byte msgClass
        {
            get;
            set;
        }

        public byte msgId
        {
            get;
            set;
        }

        public int msgIdCfgSz
        {
            get;
            set;
        }

        public byte[] config
        {
            get;
            set;
        }
    }
}
