namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// How many plates a delta update of a plate list added and removed.
    /// </summary>
    public struct DeltaCounters
    {
        public int AddCount;

        public int RemoveCount;
    }
}
