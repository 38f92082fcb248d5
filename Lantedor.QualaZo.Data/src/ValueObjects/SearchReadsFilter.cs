/*
 * Holds optional search criteria for reads, where null leaves a criterion unset. Date and GPS
 * bounds have private setters and change only through SetDateRange and SetGPSRange.
 */
using System;

namespace Lantedor.QualaZo.Data.ValueObjects
{
    internal sealed class SearchReadsFilter
    {
        public bool? AreTireImagesUploadedToCloud { get; set; }

        public string CameraList { get; set; }

        public DateTime? DateEnd { get; private set; }

        public DateTime? DateStart { get; private set; }

        public bool? IsUploadedToCloud { get; set; }

        public double? LatitudeEnd { get; private set; }

        public double? LatitudeStart { get; private set; }

        public double? LongitudeEnd { get; private set; }

        public double? LongitudeStart { get; private set; }

        public string Plate { get; set; }

        public string UnitList { get; set; }

        public string UserList { get; set; }

        public bool? IsEdited { get; set; }

        /// <summary>
        /// Both date bounds become non-null in the same call, so a filter never carries just one of
        /// them.
        /// </summary>
        public void SetDateRange(DateTime startDate, DateTime endDate)
        {
            DateStart = startDate;
            DateEnd = endDate;
        }

        /// <summary>
        /// The four coordinates are stored exactly as passed, keeping the caller's start and end
        /// order.
        /// </summary>
        public void SetGPSRange(double latitudeStart, double latitudeEnd, double longitudeStart, double longitudeEnd)
        {
            LatitudeStart = latitudeStart;
            LatitudeEnd = latitudeEnd;
            LongitudeStart = longitudeStart;
            LongitudeEnd = longitudeEnd;
        }
    }
}
