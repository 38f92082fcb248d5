/*
 * Base for the response parsers that the recording handler looks up by protocol and path.
 * Subclasses supply the path and ParseResponse. The helpers split a response into ';'-separated
 * fields, fetch fields by index and turn text into numbers. For missing, empty or malformed values
 * they return null instead of throwing.
 */
using log4net;
using RecordingAnalyzer.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    public abstract class BaseNavDiagParser : IResponseParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const char FIELD_DELIMITER = ';';

        public BaseNavDiagParser()
        {
        }

        public abstract string GetURI();

        public virtual void Initialize(Properties metadata) { }

        public virtual void Close() { }

        public virtual string GetProtocol() { return "http"; }

        public abstract object ParseResponse(string httpResponse);

        protected string[] SplitFields(string httpResponse)
        {
            // There is no limit or trimming, so "a;;b" gives three fields with an empty middle
            // one.
            return httpResponse.Split(FIELD_DELIMITER);
        }

        protected string GetField(string[] fields, int index)
        {
            // An out-of-range index yields null, which the Parse helpers pass on as null, so
            // absent trailing fields need no special handling.
            if (index < 0 || fields.Length <= index)
                return null;
            return fields[index];
        }

        protected int? ParseInt(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            try
            {
                // Parsing follows the current culture's number format. On failure a warning is
                // logged and null is returned.
                return int.Parse(str);
            }
            catch (Exception e)
            {
                LOGGER.Warn("int.Parse failed, str='" + str + "'", e);
                return null;
            }
        }

        protected double? ParseDouble(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            try
            {
                // The invariant culture applies, so the decimal separator is a dot whatever the
                // machine's settings.
                return double.Parse(str, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                LOGGER.Warn("double.Parse failed, str='" + str + "'", e);
                return null;
            }
        }

        protected UInt32? ParseUInt(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            try
            {
                return UInt32.Parse(str);
            }
            catch (Exception e)
            {
                LOGGER.Warn("uint.Parse failed, str='" + str + "'", e);
                return null;
            }
        }

        protected UInt32? ParseHexUInt(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            try
            {
                // The conversion is base 16 and accepts an optional 0x prefix, so "1F" and "0x1F"
                // both give 31.
                return Convert.ToUInt32(str, 16);
            }
            catch (Exception)
            {
                LOGGER.Warn("Convert.ToUInt32 failed, str='" + str + "'");
                return null;
            }
        }

        protected Int16? ParseHexInt16(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            try
            {
                // Values are read as two's complement: "FFFF" gives -1 and "7FFF" gives 32767.
                // More than four hex digits fails and returns null.
                return Convert.ToInt16(str, 16);
            }
            catch (Exception)
            {
                LOGGER.Warn("Convert.ToUInt32 failed, str='" + str + "'");
                return null;
            }
        }

        protected Dictionary<string, string> GetKeyValueMap(string[] fields)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (string field in fields)
            {
                // The split is at the first colon only, so "t:12:30" gives key "t" and value
                // "12:30". Fields without a colon are skipped.
                int posColon = field.IndexOf(':');
                if (posColon >= 0)
                {
                    string key = field.Substring(0, posColon);
                    string val = field.Substring(posColon + 1);
                    // Add throws ArgumentException on a repeated key, so a response containing a
                    // duplicate key fails the whole parse.
                    map.Add(key, val);
                }
            }
            return map;
        }
    }
}
