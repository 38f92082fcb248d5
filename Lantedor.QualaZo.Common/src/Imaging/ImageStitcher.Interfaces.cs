/*
 * Declares the shape of a raw pixel buffer and a contract for image handling: converting between
 * camera and raw images, stitching lists of either kind into one image, splitting a camera image
 * back into a list, and checking whether an image is black.
 */
using System.Collections.Generic;
using System.Drawing;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Imaging
{
    public interface IImage
    {
        int Width { get; }
        int Height { get; }
        int BitPerPixel { get; }
        int Stride { get; }
        int Size { get; }
        bool IsColour { get; }
        byte[] Data { get; }
    }

    public interface IImageStitcher
    {
        RawImage ConvertCameraImageToRawImage(CameraImage cameraImage);
        CameraImage ConvertRawImageToCameraImage(RawImage rawImage);
        CameraImage StitchCameraImages(List<CameraImage> images);
        RawImage StitchRawImages(List<RawImage> images);
        List<CameraImage> UnStitchImages(CameraImage image);
        bool ValidateIsImageBlack(CameraImage image, bool useCompressedImage = false);
    }
}
