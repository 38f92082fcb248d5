using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A hit was raised or changed.
    /// </summary>
    public sealed class HitEventArgs : EventArgs
    {
        public HitEventArgs(Hit hit, bool userTriggered)
        {
            Hit = hit;
            UserTriggered = userTriggered;
        }

        public Hit Hit { get; private set; }

        public bool UserTriggered { get; private set; }
    }
}
