namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// How many reads and hits the patroller holds.
    /// </summary>
    public sealed class VehicleCounts
    {
        public int ReadCount { get; set; }

        public int HitCount { get; set; }
    }
}
