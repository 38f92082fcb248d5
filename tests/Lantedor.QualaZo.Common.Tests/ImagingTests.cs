using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Imaging;
using Xunit;

namespace Lantedor.QualaZo.Common.Tests
{
    public class ImagingTests
    {
        private static CameraImage MakeImage(byte red, int width, int height, DateTime time)
        {
            var data = new byte[width * height * 3];
            for (var i = 0; i < data.Length; i += 3)
            {
                data[i + 2] = red;
            }
            var raw = new CameraImage(time, "source", "camera", ImagePixelFormatType.RGB24bpp, width, height, width * 3, data, ImageFileFormatType.Jpeg);
            var jpeg = new ImageCompressor().Compress(raw, ImageFormat.Jpeg);
            return new CameraImage(time, "source", "camera", ImagePixelFormatType.RGB24bpp, width, height, width * 3, jpeg, ImageFileFormatType.Jpeg, true);
        }

        [Fact]
        public void ImagesAreCompressedAndStitchedIntoATwoByTwoGrid()
        {
            var t = new DateTime(2024, 5, 1, 10, 0, 0);
            var first = MakeImage(200, 10, 6, t);
            var second = MakeImage(50, 10, 6, t.AddSeconds(3));

            Assert.Equal(0xFF, first.CompressedData[0]);
            Assert.Equal(0xD8, first.CompressedData[1]);

            var stitched = new ImageStitcher(MessageManager.This).StitchCameraImages(new List<CameraImage> { first, second });

            Assert.Equal(20, stitched.Width);
            Assert.Equal(12, stitched.Height);
            Assert.Equal(t.AddSeconds(3), stitched.TimeStamp);
            Assert.Null(new ImageStitcher(MessageManager.This).StitchRawImages(new List<Lantedor.QualaZo.Common.Entities.RawImage>()));
        }

        [Fact]
        public void ImageLargerOnceCompressedIsStillCompressed()
        {
            // Random grey pixels do not shrink: with its palette the PNG is larger than the pixels.
            var data = new byte[32 * 32];
            new Random(7).NextBytes(data);
            var raw = new CameraImage(DateTime.Now, "source", "camera", ImagePixelFormatType.GrayScale8bpp, 32, 32, 32, data, ImageFileFormatType.Png);

            var png = new ImageCompressor().Compress(raw, ImageFormat.Png);

            Assert.NotNull(png);
            Assert.True(png.Length > data.Length);
            Assert.Equal(data, new ImageCompressor().Uncompress(png, out _).Data);
        }

        [Fact]
        public void CompressedBytesSetAsSerializedDataAreDecodedIntoPixels()
        {
            var jpeg = MakeImage(200, 10, 6, DateTime.Now).CompressedData;

            var image = new CameraImage { SerializedData = jpeg };

            Assert.Equal(jpeg, image.CompressedData);
            Assert.Equal(10, image.Width);
            Assert.Equal(32 * 6, image.Data.Length);
        }

        [Fact]
        public void StitchingNoCameraImageGivesNull()
        {
            Assert.Null(new ImageStitcher(MessageManager.This).StitchCameraImages(new List<CameraImage>()));
        }
    }
}
