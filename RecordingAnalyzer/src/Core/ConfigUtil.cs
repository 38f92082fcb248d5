/*
 * Reads typed settings from appSettings, with one overload per type chosen by the type of the
 * default argument. Each overload returns the parsed value when the key is present and parses.
 * When the key is present but the value does not parse, it logs a warning and returns the default.
 * When the key is absent, it returns the default without logging.
 */
using log4net;
using System.Configuration;
using System.Reflection;

namespace RecordingAnalyzer.Core
{
    public class ConfigUtil
    {
        /// <summary>
        /// The logger is named after this class, found by reflection on the running method.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// For example, "42" gives 42, while "abc" logs a warning and returns the default. An empty
        /// value also fails to parse and is logged.
        /// </summary>
        public static int GetConfig(string key, int defaultValue)
        {
            var val = ConfigurationManager.AppSettings[key];
            if (val != null)
            {
                if (int.TryParse(val, out var ret))
                {
                    return ret;
                }
                LOGGER.Warn("Failed to parse config value '" + val + "' as int, key='" + key + "'");
            }
            return defaultValue;
        }

        /// <summary>
        /// Negative text such as "-1" fails uint parsing, so it logs a warning and falls back to
        /// the default.
        /// </summary>
        public static uint GetConfig(string key, uint defaultValue)
        {
            var val = ConfigurationManager.AppSettings[key];
            if (val != null)
            {
                if (uint.TryParse(val, out var ret))
                {
                    return ret;
                }
                LOGGER.Warn("Failed to parse config value '" + val + "' as uint, key='" + key + "'");
            }
            return defaultValue;
        }

        /// <summary>
        /// double.TryParse uses the current culture, so "1.5" can fail to parse, and be logged,
        /// where the decimal separator is a comma.
        /// </summary>
        public static double GetConfig(string key, double defaultValue)
        {
            var val = ConfigurationManager.AppSettings[key];
            if (val != null)
            {
                if (double.TryParse(val, out var ret))
                {
                    return ret;
                }
                LOGGER.Warn("Failed to parse config value '" + val + "' as double, key='" + key + "'");
            }
            return defaultValue;
        }

        /// <summary>
        /// bool.TryParse accepts only "true" or "false", ignoring case, so "1" or "yes" fails and
        /// is logged.
        /// </summary>
        public static bool GetConfig(string key, bool defaultValue)
        {
            var val = ConfigurationManager.AppSettings[key];
            if (val != null)
            {
                if (bool.TryParse(val, out var ret))
                {
                    return ret;
                }
                LOGGER.Warn("Failed to parse config value '" + val + "' as bool, key='" + key + "'");
            }
            return defaultValue;
        }

        /// <summary>
        /// Nothing is parsed here: an empty value is returned as it stands, and only an absent key
        /// gives the default.
        /// </summary>
        public static string GetConfig(string key, string defaultValue)
        {
            var val = ConfigurationManager.AppSettings[key];
            if (val != null)
            {
                return val;
            }
            return defaultValue;
        }
    }
}
