// Stand-in for the maker's Lantedor.Utils rendering helper: draws a WPF visual into a writeable
// bitmap of the given size. Does the work with WPF's own RenderTargetBitmap.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lantedor.Utils
{
    public static class Utilities
    {
        public static WriteableBitmap RenderWriteableBitmap(Visual visual, Size size)
        {
            var target = new RenderTargetBitmap((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height), 96, 96, PixelFormats.Pbgra32);
            target.Render(visual);
            return new WriteableBitmap(target);
        }
    }
}
