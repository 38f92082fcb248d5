/*
 * The data set of the printed reports: one ReportHit row per printed read or hit. The columns
 * ending in 1 hold the first read (the only one of a read report, the earlier one of a hit),
 * those ending in 2 the second read of a hit; imageMap1/imageMap2 hold the map of each read.
 * Images are stored as encoded image bytes.
 */
using System;
using System.Data;

namespace Lantedor.QualaZo.Patroller.Core.Reports
{
    public partial class ReportDataset : DataSet
    {
        public ReportDataset()
        {
            DataSetName = "ReportDataset";
            Tables.Add(new ReportHitDataTable());
        }

        public ReportHitDataTable ReportHit => (ReportHitDataTable)Tables["ReportHit"];

        [Serializable]
        public partial class ReportHitDataTable : DataTable
        {
            public ReportHitDataTable()
                : base("ReportHit")
            {
                foreach (var suffix in new[] { "1", "2" })
                {
                    Columns.Add("vehicleID" + suffix, typeof(Guid));
                    Columns.Add("imageLPR" + suffix, typeof(byte[]));
                    Columns.Add("imageContext" + suffix, typeof(byte[]));
                    Columns.Add("date" + suffix, typeof(DateTime));
                    Columns.Add("plateNumber" + suffix, typeof(string));
                    Columns.Add("imageMap" + suffix, typeof(byte[]));
                    Columns.Add("latitude" + suffix, typeof(double));
                    Columns.Add("longitude" + suffix, typeof(double));
                    Columns.Add("userName" + suffix, typeof(string));
                    Columns.Add("address" + suffix, typeof(string));
                }
            }
        }
    }
}
