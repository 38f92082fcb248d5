using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A read was added or changed (or only its id is known).
    /// </summary>
    public sealed class ReadEventArgs : EventArgs
    {
        public ReadEventArgs(Read read)
        {
            Read = read;
            ReadId = read != null ? read.Id : Guid.Empty;
        }

        public ReadEventArgs(Guid readId)
        {
            ReadId = readId;
        }

        public Read Read { get; private set; }

        public Guid ReadId { get; private set; }
    }
}
