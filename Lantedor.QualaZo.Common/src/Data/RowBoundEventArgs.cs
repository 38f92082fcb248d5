using System;

namespace Lantedor.QualaZo.Common.Data
{
    /// <summary>
    /// A row was added: how many rows the table now holds, and when.
    /// </summary>
    public sealed class RowBoundEventArgs : EventArgs
    {
        public RowBoundEventArgs(int rowCount, DateTime time)
        {
            RowCount = rowCount;
            Time = time;
        }

        public int RowCount { get; private set; }

        public DateTime Time { get; private set; }
    }
}
