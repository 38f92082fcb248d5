/*
 * Decodes the satellite status response into NavData: a satellite count, a hexadecimal timestamp,
 * then three integers per satellite (ID, carrier-to-noise value and a flag word). The satellite
 * list is cleared on every Parse before the count is checked, so a bad count or a short response
 * leaves it empty. EnableNavSatMessageModel only binds a WritableFieldInt to its setup URI.
 */
using System;
using System.Collections.Generic;
using NavigationDiagnostics.Infrastructure;
using System.Globalization;

namespace NavigationDiagnostics.Models
{
    public class NavData
    {
        public int NbSatellites = 0;
        public int Timestamp = 0;

        public class SatInfos
        {
            public int ID = 0;
            public int cno = 0;
            public Boolean svUsed = false;
        }

        public List<SatInfos> satInfos = new List<SatInfos>();
    }


    public class SatellitesModel : INavigationField
    {
        /// <summary>
        /// Bit 3 of the per-satellite flag word: 13 (binary 1101) marks the satellite as used,
        /// while 5 (binary 0101) does not.
        /// </summary>
        private const int SV_USED_BIT = 0x08;

        public class EnableNavSatMessageModel : WritableFieldInt
        {
            public EnableNavSatMessageModel() :
                base("v1/setup/gps/enable-navsat-msg")
            {
            }

        }


        public NavData StatusData { get; } = new NavData();

        public bool Enabled { get; } = true;

        public SatellitesModel()
        {
        }

        public string Uri
        {
            get
            {
                return "v1/diagnostic/gps/sats";
            }
        }

        public void BeforeParse()
        {
        }


        public void Parse(string[] data)
        {
            int parsed;
            // data[0] and data[1] are read unconditionally, so the array needs at least two
            // entries. The timestamp is parsed as hex, so "1A" gives 26, and either parse failure
            // stores -1.
            StatusData.NbSatellites = Int32.TryParse(data[0], out parsed) ? parsed : -1;

            StatusData.Timestamp = Int32.TryParse(data[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parsed) ? parsed : -1;

            StatusData.satInfos.Clear();

            if (StatusData.NbSatellites <= 0)
            {
                return;
            }
            else if (data.Length < StatusData.NbSatellites * 3 + 2)
            {
                return;
            }

            int i = 0;
            while (i < 3 * StatusData.NbSatellites)
            {
                int satId, cno, satMisc;

                int offsetOfFirstSatParameter = 2;
                satId = Int32.TryParse(data[offsetOfFirstSatParameter + i++], out parsed) ? parsed : -1;
                cno = Int32.TryParse(data[offsetOfFirstSatParameter + i++], out parsed) ? parsed : -1;
                // An unparsable flag word defaults to 0, which counts as not used, while ID and
                // cno fall back to -1.
                satMisc = Int32.TryParse(data[offsetOfFirstSatParameter + i++], out parsed) ? parsed : 0;

                NavData.SatInfos satInfo = new NavData.SatInfos
                {
                    ID = satId,
                    cno = cno,
                    svUsed = ((satMisc & SV_USED_BIT) > 0)
                };

                StatusData.satInfos.Add(satInfo);
            }
        }


        public string GetAggregateData()
        {
            return null;
        }
    }
}
