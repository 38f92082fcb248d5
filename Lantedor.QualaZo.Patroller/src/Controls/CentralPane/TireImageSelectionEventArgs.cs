/*
 * Tells which tire image a strip now shows and where it sits in the strip's list (-1 when it is
 * not in the list). The image is null when the selection was cleared.
 */
using System;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    public sealed class TireImageSelectionEventArgs : EventArgs
    {
        public TireImageSelectionEventArgs(ImageWithId image, int imageIndex)
        {
            Image = image;
            ImageIndex = imageIndex;
        }

        public ImageWithId Image { get; }

        public int ImageIndex { get; }
    }
}
