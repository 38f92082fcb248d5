using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Reads were received or changed.
    /// </summary>
    public sealed class ReadsEventArgs : EventArgs
    {
        public ReadsEventArgs(IList<Read> reads)
        {
            Reads = reads;
        }

        public IList<Read> Reads { get; private set; }
    }
}
