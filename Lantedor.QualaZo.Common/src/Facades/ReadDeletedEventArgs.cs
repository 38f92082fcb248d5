using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A read was deleted.
    /// </summary>
    public sealed class ReadDeletedEventArgs : EventArgs
    {
        public ReadDeletedEventArgs(Read read)
        {
            Read = read;
        }

        public Read Read { get; private set; }
    }
}
