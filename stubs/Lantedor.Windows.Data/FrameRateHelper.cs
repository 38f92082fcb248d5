// Stand-in for the maker's Lantedor.Windows.Data FrameRateHelper: the frame rate that the
// programs ask of their WPF animations.
namespace Lantedor.Windows.Data
{
    public static class FrameRateHelper
    {
        public static int DesiredFrameRate { get; set; } = 30;
    }
}
