/*
 * Tracks the unit's supply voltages and temperatures, each with a configured minimum and maximum,
 * in a dictionary keyed by position in the monitor response. InitStatusDataDict rebuilds that
 * dictionary for a board type: 14 channels for SD_OD and 11 for every other type, whose VBAT
 * limits come from M8L- or F9R-specific keys. Each poll calls BeforeParse to set every value to
 * NaN, then Parse, which fills the values only when the response holds exactly one entry per
 * channel. The board type passed to InitStatusDataDict therefore decides which response length is
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class HealthMonitorModel : INavigationField
    {
        // Config keys
        private const String CONFIG_HNR_STREAM_UDP_PORT = "SettingsViewModel.HNR_STREAM_UDP_PORT";

        /// <summary>
        /// The property is get-only, so InitStatusDataDict clears and refills this same instance,
        /// and anyone holding a reference sees the new channel set.
        /// </summary>
        public Dictionary<int, DoubleValueWithNameAndUnitsAndThresholds> StatusData { get; } =
            new Dictionary<int, DoubleValueWithNameAndUnitsAndThresholds>();

        public bool Enabled { get; } = true;

        public HealthMonitorModel()
        {
            // Starts with the SD_OD layout until InitStatusDataDict is called with another board
            // type.
            InitStatusDataDict(BoardTypeId.SharpX);
        }

        public string Uri
        {
            get
            {
                return "v1/diagnostic/monitor";
            }
        }

        public void InitStatusDataDict(BoardTypeId boardType)
        {
            // Clearing first keeps the keys contiguous from 0 and avoids duplicate-key exceptions
            // from Add when the method runs a second time.
            StatusData.Clear();
            // SD_OD layout: keys 0 to 13 follow the order of values in the monitor response.
            if (boardType == BoardTypeId.SharpX)
            {
                // Each limit is looked up by the channel name plus _MIN or _MAX. Double.MinValue
                // or Double.MaxValue is passed as the second argument, the widest bounds a double
                // allows.
                StatusData.Add(0, new DoubleValueWithNameAndUnitsAndThresholds("VBAT_3V3",
                    "V",
                    ConfigUtil.GetConfig("VBAT_3V3_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("VBAT_3V3_MAX", Double.MaxValue)));
                StatusData.Add(1, new DoubleValueWithNameAndUnitsAndThresholds("VBAT",
                    "V",
                    ConfigUtil.GetConfig("VBAT_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("VBAT_MAX", Double.MaxValue)));
                StatusData.Add(2, new DoubleValueWithNameAndUnitsAndThresholds("TVDD",
                    "V",
                    ConfigUtil.GetConfig("TVDD_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("TVDD_MAX", Double.MaxValue)));
                StatusData.Add(3, new DoubleValueWithNameAndUnitsAndThresholds("V_CLASS_E",
                    "V",
                    ConfigUtil.GetConfig("V_CLASS_E_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("V_CLASS_E_MAX", Double.MaxValue)));
                StatusData.Add(4, new DoubleValueWithNameAndUnitsAndThresholds("5V0",
                    "V",
                    ConfigUtil.GetConfig("5V0_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("5V0_MAX", Double.MaxValue)));
                StatusData.Add(5, new DoubleValueWithNameAndUnitsAndThresholds("+12V0",
                    "V",
                    ConfigUtil.GetConfig("+12V0_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("+12V0_MAX", Double.MaxValue)));
                StatusData.Add(6, new DoubleValueWithNameAndUnitsAndThresholds("-12V0",
                    "V",
                    ConfigUtil.GetConfig("-12V0_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("-12V0_MAX", Double.MaxValue)));
                StatusData.Add(7, new DoubleValueWithNameAndUnitsAndThresholds("CMP_DAC",
                    "V",
                    ConfigUtil.GetConfig("CMP_DAC_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("CMP_DAC_MAX", Double.MaxValue)));
                StatusData.Add(8, new DoubleValueWithNameAndUnitsAndThresholds("INAMP_VOCM",
                    "V",
                    ConfigUtil.GetConfig("INAMP_VOCM_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("INAMP_VOCM_MAX", Double.MaxValue)));
                StatusData.Add(9, new DoubleValueWithNameAndUnitsAndThresholds("RF_AMP",
                    "V",
                    ConfigUtil.GetConfig("RF_AMP_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("RF_AMP_MAX", Double.MaxValue)));
                StatusData.Add(10, new DoubleValueWithNameAndUnitsAndThresholds("ODO_SIG_OFFSET",
                    "V",
                    ConfigUtil.GetConfig("ODO_SIG_OFFSET_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("ODO_SIG_OFFSET_MAX", Double.MaxValue)));
                StatusData.Add(11, new DoubleValueWithNameAndUnitsAndThresholds("ODO_SIG_AMP",
                    "V",
                    ConfigUtil.GetConfig("ODO_SIG_AMP_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("ODO_SIG_AMP_MAX", Double.MaxValue)));
                // In both layouts the last two channels are the temperatures, in C rather than V.
                StatusData.Add(12, new DoubleValueWithNameAndUnitsAndThresholds("SLV_BOARD_TS",
                    "C",
                    ConfigUtil.GetConfig("SLV_BOARD_TS_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("SLV_BOARD_TS_MAX", Double.MaxValue)));
                StatusData.Add(13, new DoubleValueWithNameAndUnitsAndThresholds("INT_TS",
                    "C",
                    ConfigUtil.GetConfig("INT_TS_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("INT_TS_MAX", Double.MaxValue)));
            }
            else
            {
                // Only VBAT has board-specific limit keys; the other channels share config keys
                // with the SD_OD layout where the names match, such as +12V0_MIN.
                double vBatMin = Double.MinValue;
                double vBatMax = Double.MaxValue;
                // Any board type other than SD_OD and OD_M8L takes the F9R keys.
                if (boardType == BoardTypeId.SharpZ3_ADR)
                {
                    vBatMin = ConfigUtil.GetConfig("VBAT_MIN_M8L", Double.MinValue);
                    vBatMax = ConfigUtil.GetConfig("VBAT_MAX_M8L", Double.MaxValue);
                }
                else
                {
                    vBatMin = ConfigUtil.GetConfig("VBAT_MIN_F9R", Double.MinValue);
                    vBatMax = ConfigUtil.GetConfig("VBAT_MAX_F9R", Double.MaxValue);
                }
                // VBAT is key 0 in this layout but key 1 in SD_OD, where key 0 is VBAT_3V3.
                StatusData.Add(0, new DoubleValueWithNameAndUnitsAndThresholds("VBAT",
                    "V",
                    vBatMin,
                    vBatMax));
                // +3V3 and V_HALL appear only in this layout, and shared names such as CMP_DAC sit
                // at other indexes, so a response is only read correctly against the layout
                // currently built.
                StatusData.Add(1, new DoubleValueWithNameAndUnitsAndThresholds("+3V3", 
                    "V",
                    ConfigUtil.GetConfig("+3V3_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("+3V3_MAX", Double.MaxValue)));
                StatusData.Add(2, new DoubleValueWithNameAndUnitsAndThresholds("+12V0",
                    "V",
                    ConfigUtil.GetConfig("+12V0_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("+12V0_MAX", Double.MaxValue)));
                StatusData.Add(3, new DoubleValueWithNameAndUnitsAndThresholds("-12V0",
                    "V",
                    ConfigUtil.GetConfig("-12V0_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("-12V0_MAX", Double.MaxValue)));
                StatusData.Add(4, new DoubleValueWithNameAndUnitsAndThresholds("CMP_DAC",
                    "V",
                    ConfigUtil.GetConfig("CMP_DAC_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("CMP_DAC_MAX", Double.MaxValue)));
                StatusData.Add(5, new DoubleValueWithNameAndUnitsAndThresholds("INAMP_VOCM",
                    "V",
                    ConfigUtil.GetConfig("INAMP_VOCM_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("INAMP_VOCM_MAX", Double.MaxValue)));
                StatusData.Add(6, new DoubleValueWithNameAndUnitsAndThresholds("V_HALL",
                    "V",
                    ConfigUtil.GetConfig("V_HALL_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("V_HALL_MAX", Double.MaxValue)));
                StatusData.Add(7, new DoubleValueWithNameAndUnitsAndThresholds("ODO_SIG_OFFSET",
                    "V",
                    ConfigUtil.GetConfig("ODO_SIG_OFFSET_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("ODO_SIG_OFFSET_MAX", Double.MaxValue)));
                StatusData.Add(8, new DoubleValueWithNameAndUnitsAndThresholds("ODO_SIG_AMP",
                    "V",
                    ConfigUtil.GetConfig("ODO_SIG_AMP_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("ODO_SIG_AMP_MAX", Double.MaxValue)));
                StatusData.Add(9, new DoubleValueWithNameAndUnitsAndThresholds("SLV_BOARD_TS",
                    "C",
                    ConfigUtil.GetConfig("SLV_BOARD_TS_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("SLV_BOARD_TS_MAX", Double.MaxValue)));
                StatusData.Add(10, new DoubleValueWithNameAndUnitsAndThresholds("INT_TS",
                    "C",
                    ConfigUtil.GetConfig("INT_TS_MIN", Double.MinValue),
                    ConfigUtil.GetConfig("INT_TS_MAX", Double.MaxValue)));
            }
        }

        public void BeforeParse()
        {
            // Resets every value to NaN so that a rejected or partial response never shows
            // readings from the previous poll.
            ResetDictionary(StatusData);
        }


        public void Parse(string[] data)
        {
            ParseData(data, StatusData);
        }


        public string GetAggregateData()
        {
            return null;
        }


        /// <summary>
        /// Only RawValue changes; names, units and thresholds are kept until InitStatusDataDict
        /// runs again.
        /// </summary>
        private void ResetDictionary(Dictionary<int, DoubleValueWithNameAndUnitsAndThresholds> dict)
        {
            foreach (KeyValuePair<int, DoubleValueWithNameAndUnitsAndThresholds> keyVal in dict)
            {
                keyVal.Value.RawValue = Double.NaN;
            }
        }


        private void ParseData(string[] data, Dictionary<int, DoubleValueWithNameAndUnitsAndThresholds> dict)
        {
            // A response whose length differs from the channel count is ignored entirely. With the
            // SD_OD layout, for example, an 11-value response is rejected and all 14 values stay
            // NaN after BeforeParse.
            if (data.Length != dict.Count)
            {
                // Unexpected number of values in response
                return;
            }

            foreach (KeyValuePair<int, DoubleValueWithNameAndUnitsAndThresholds> keyVal in dict)
            {
                // Always true once the counts match, since the keys run from 0 to Count - 1.
                if (data.Length > keyVal.Key)
                {
                    Double doubleResult;
                    if (Double.TryParse(data[keyVal.Key], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleResult))
                    {
                        // Unlike the DOP figures, values are stored as sent with no scaling; text
                        // that Double.TryParse rejects becomes NaN.
                        keyVal.Value.RawValue = doubleResult;
                    }
                    else
                    {
                        keyVal.Value.RawValue = Double.NaN;
                    }
                }
            }
        }

    }
}
