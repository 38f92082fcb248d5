using QualaZo.Common.Utilities;

namespace QualaZo.Common.Utilities
{
    /// <summary>
    /// Basic image information
    /// </summary>
    public interface ISimpleImage
    {
        /// <summary>
        /// Width of image in pixel.
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Height of image in pixel.
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Number of bits used for each pixel.
        /// </summary>
        /// <remarks>
        /// Should be either 8 or 24.
        /// </remarks>
        int BitPerPixel { get; }

        /// <summary>
        /// Stride of the image. Width of data in bytes.
        /// </summary>
        int Stride { get; }

        /// <summary>
        /// Minimum amount of memory for image in powers of 2: 1; 2; 4; 8; 16; 32; 64; 128; 256; 512; 1024; 2048; 4096 bytes.
        /// </summary>
        int MinAllocationSize { get; }

        /// <summary>
        /// Does image contain color information (or is it gray scale)
        /// </summary>
        bool IsColour { get; }

        /// <summary>
        /// Data of the image.
        /// <para>Stride x Height.</para>
        /// </summary>
        byte[] Data { get; }

        /// <summary>
        /// Name of the image.
        /// </summary>
        string Name { get; }
    }
}
