/*
 * Prints a read or a hit on the default printer: the ReportHit row of ReportDataset is filled
 * from the read(s) and map image(s), then each read of the row is drawn on one page (plate,
 * date, position, user and address, then its plate, context and map images).
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;

namespace Lantedor.QualaZo.Patroller.Core.Reports
{
    public class RdlcReportVehicle
    {
        /// <summary>
        /// Prints a hit: its earlier read (the overtime one, when there is one) and its current read.
        /// </summary>
        public void PrintHit(Hit hit, Bitmap mapImage1, Bitmap mapImage2)
        {
            var table = new ReportDataset.ReportHitDataTable();
            var row = table.NewRow();
            var first = hit.VehicleOvertime ?? hit.Vehicle;
            FillRead(row, "1", first, mapImage1);
            if (hit.VehicleOvertime != null)
            {
                FillRead(row, "2", hit.Vehicle, mapImage2);
            }

            table.Rows.Add(row);
            PrintVehicle(table);
        }

        /// <summary>
        /// Prints one read with its map image.
        /// </summary>
        public void PrintVehicle(Vehicle vehicle, Bitmap mapImage)
        {
            var table = new ReportDataset.ReportHitDataTable();
            var row = table.NewRow();
            FillRead(row, "1", vehicle, mapImage);
            table.Rows.Add(row);
            PrintVehicle(table);
        }

        /// <summary>
        /// Prints the rows of a ReportHit table, one page per read.
        /// </summary>
        public void PrintVehicle(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            var pages = new System.Collections.Generic.List<Tuple<DataRow, string>>();
            foreach (DataRow row in table.Rows)
            {
                foreach (var suffix in new[] { "1", "2" })
                {
                    if (table.Columns.Contains("vehicleID" + suffix) && row["vehicleID" + suffix] != DBNull.Value)
                    {
                        pages.Add(Tuple.Create(row, suffix));
                    }
                }
            }

            if (pages.Count == 0)
            {
                return;
            }

            using (var document = new PrintDocument())
            {
                var page = 0;
                document.DocumentName = "Patroller report";
                document.PrintPage += (sender, e) =>
                {
                    DrawRead(e.Graphics, e.MarginBounds, pages[page].Item1, pages[page].Item2);
                    page++;
                    e.HasMorePages = page < pages.Count;
                };
                document.Print();
            }
        }

        private static void FillRead(DataRow row, string suffix, Vehicle vehicle, Bitmap mapImage)
        {
            if (vehicle == null)
            {
                return;
            }

            row["vehicleID" + suffix] = vehicle.VehicleId;
            row["date" + suffix] = vehicle.TimeStamp;
            row["plateNumber" + suffix] = vehicle.PlateNumber ?? string.Empty;
            row["userName" + suffix] = vehicle.User?.LoginName ?? string.Empty;
            row["address" + suffix] = vehicle.Address?.ToString(true, false, true) ?? string.Empty;
            // The location holds the longitude in X and the latitude in Y.
            row["latitude" + suffix] = vehicle.Location?.Y ?? 0;
            row["longitude" + suffix] = vehicle.Location?.X ?? 0;
            if (vehicle.LprImage != null)
            {
                row["imageLPR" + suffix] = vehicle.LprImage.CompressedData;
            }

            if (vehicle.ContextImage != null)
            {
                row["imageContext" + suffix] = vehicle.ContextImage.CompressedData;
            }

            if (mapImage != null)
            {
                row["imageMap" + suffix] = ImageTransformation.ImageToByteArray(mapImage, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        private static void DrawRead(Graphics graphics, Rectangle bounds, DataRow row, string suffix)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            {
                var text = string.Format("{0}\n{1}\n{2}, {3}\n{4}\n{5}",
                    row["plateNumber" + suffix], row["date" + suffix], row["latitude" + suffix], row["longitude" + suffix],
                    row["userName" + suffix], row["address" + suffix]);
                graphics.DrawString(text, font, Brushes.Black, bounds.Location);
            }

            var top = bounds.Top + bounds.Height / 4;
            var height = bounds.Height / 4;
            foreach (var column in new[] { "imageLPR", "imageContext", "imageMap" })
            {
                if (row[column + suffix] is byte[] bytes && bytes.Length > 0)
                {
                    using (var image = Image.FromStream(new MemoryStream(bytes)))
                    {
                        graphics.DrawImage(image, new Rectangle(bounds.Left, top, bounds.Width, height - 10));
                    }
                }

                top += height;
            }
        }
    }
}
