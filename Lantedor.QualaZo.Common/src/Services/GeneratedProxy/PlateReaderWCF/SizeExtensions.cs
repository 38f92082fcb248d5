// Converts a drawing size into the size of the plate reader service contract.
namespace Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF
{
    public static class SizeExtensions
    {
        public static Size Convert(this System.Drawing.Size size)
        {
            return new Size { Width = size.Width, Height = size.Height };
        }
    }
}
