using System;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{
    /// <summary>
    /// EventArgs for the FusedReadOutput event: the read chosen out of the fused reads.
    /// </summary>
    public class FusedReadOutputEventArgs<TRead> : EventArgs
    {
        public FusedReadOutputEventArgs(TRead read)
        {
            Read = read;
        }

        public TRead Read { get; private set; }
    }
}
