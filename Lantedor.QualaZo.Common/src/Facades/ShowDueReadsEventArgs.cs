using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Asks to show or hide the reads that are due.
    /// </summary>
    public sealed class ShowDueReadsEventArgs : EventArgs
    {
        public ShowDueReadsEventArgs(bool show)
        {
            Show = show;
        }

        public bool Show { get; private set; }
    }
}
