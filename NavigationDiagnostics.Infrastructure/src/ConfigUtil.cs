/*
 * Reads typed values from the application's appSettings, falling back to the caller's default. The
 * default's type picks the overload, so GetConfig(k, 5) parses an int, 5u a uint, 5.0 a double and
 * false a bool. A missing key returns the default quietly, while a value that fails to parse logs
 * a warning and also returns the default.
 */
using System.Configuration;
using System.Runtime.CompilerServices;
using log4net;

namespace NavigationDiagnostics.Infrastructure
{
    public class ConfigUtil
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static int GetConfig(string key, int defaultValue)
        {
            string sValue = ConfigurationManager.AppSettings[key];
            // A missing key gives null from AppSettings, which is the only case returning the
            // default without a warning.
            if (sValue == null)
                return defaultValue;
            int iValue;
            // A value such as "12abc" or one beyond the int range fails here and falls through to
            // the warning.
            if (int.TryParse(sValue, out iValue))
                return iValue;
            LOGGER.Warn("Failed to parse config value '" + sValue + "' as int, key='" + key + "'");
            return defaultValue;
        }

        public static uint GetConfig(string key, uint defaultValue)
        {
            string sValue = ConfigurationManager.AppSettings[key];
            if (sValue == null)
                return defaultValue;
            uint iValue;
            // uint parsing rejects a minus sign, so "-1" logs a warning and returns the default.
            if (uint.TryParse(sValue, out iValue))
                return iValue;
            LOGGER.Warn("Failed to parse config value '" + sValue + "' as uint, key='" + key + "'");
            return defaultValue;
        }

        public static double GetConfig(string key, double defaultValue)
        {
            string sValue = ConfigurationManager.AppSettings[key];
            if (sValue == null)
                return defaultValue;
            double dValue;
            // double.TryParse uses the current culture, so the decimal separator accepted follows
            // the machine's regional settings.
            if (double.TryParse(sValue, out dValue))
                return dValue;
            LOGGER.Warn("Failed to parse config value '" + sValue + "' as double, key='" + key + "'");
            return defaultValue;
        }

        public static bool GetConfig(string key, bool defaultValue)
        {
            string sValue = ConfigurationManager.AppSettings[key];
            if (sValue == null)
                return defaultValue;
            bool bValue;
            // Only "true" or "false" in any letter case parse; "1" or "yes" fall back to the
            // default.
            if (bool.TryParse(sValue, out bValue))
                return bValue;
            LOGGER.Warn("Failed to parse config value '" + sValue + "' as bool, key='" + key + "'");
            return defaultValue;
        }

        public static string GetConfig(string key, string defaultValue)
        {
            string sValue = ConfigurationManager.AppSettings[key];
            if (sValue == null)
                return defaultValue;
            // Any present value is returned unchanged, including an empty string, so the default
            // applies only when the key is absent.
            return sValue;
        }
    }
}
