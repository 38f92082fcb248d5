using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// A hit was raised or changed; UserTriggered tells whether a user action caused it.
    /// </summary>
    public sealed class HitChangedEventArgs : EventArgs
    {
        public HitChangedEventArgs(Hit hit)
        {
            Hit = hit;
        }

        public HitChangedEventArgs(Hit hit, bool userTriggered)
        {
            Hit = hit;
            UserTriggered = userTriggered;
        }

        public Hit Hit { get; private set; }

        public bool UserTriggered { get; private set; }
    }
}
