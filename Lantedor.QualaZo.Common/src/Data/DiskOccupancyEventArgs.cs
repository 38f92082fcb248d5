using System;

namespace Lantedor.QualaZo.Common.Data
{
    /// <summary>
    /// Free space left on the drive holding the database or the offload files.
    /// </summary>
    public sealed class DiskOccupancyEventArgs : EventArgs
    {
        public DiskOccupancyEventArgs(string driveName, double availableMb)
        {
            DriveName = driveName;
            AvailableMb = availableMb;
        }

        public DiskOccupancyEventArgs(string driveName, double availableMb, int occupancyPercent)
            : this(driveName, availableMb)
        {
            OccupancyPercent = occupancyPercent;
        }

        public string DriveName { get; private set; }

        public double AvailableMb { get; private set; }

        public int? OccupancyPercent { get; private set; }
    }
}
