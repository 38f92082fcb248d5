using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// The current permit changed from OriginalPermit to NewPermit (either may be null).
    /// </summary>
    public sealed class PermitChangedEventArgs : EventArgs
    {
        public PermitChangedEventArgs(Permit originalPermit, Permit newPermit)
        {
            OriginalPermit = originalPermit;
            NewPermit = newPermit;
        }

        public Permit OriginalPermit { get; private set; }

        public Permit NewPermit { get; private set; }
    }
}
