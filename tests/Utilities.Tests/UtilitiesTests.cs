using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lantedor.VideoAnalytics.ImageProcessing.IO;
using QualaZo.Common.Utilities;
using QualaZo.Common.Utilities.Classifiers;
using QualaZo.Common.Utilities.Factory;
using QualaZo.Common.Utilities.Files;
using QualaZo.Common.Utilities.Gui;
using Xunit;
using Excel = QualaZo.Common.Utilities.ExcelInterface.ExcelInterface;

namespace Utilities.Tests
{
    /// <summary>A 24-bit image given as BGR rows; also the plug-in type the class factory finds here.</summary>
    public class BgrImage : ISimpleImage
    {
        public BgrImage(int width, int height, int stride, byte[] data)
            : this(width, height, stride, data, 24)
        {
        }

        public BgrImage(int width, int height, int stride, byte[] data, int bitPerPixel)
        {
            Width = width;
            Height = height;
            Stride = stride;
            Data = data;
            BitPerPixel = bitPerPixel;
        }

        public int Width { get; }
        public int Height { get; }
        public int BitPerPixel { get; }
        public int Stride { get; }
        public int MinAllocationSize => 1;
        public bool IsColour => BitPerPixel == 24;
        public byte[] Data { get; }
        public string Name => "bgr";
    }

    public class UtilitiesTests
    {
        // Scores are walked from the highest down; tied scores move the curve in one step.
        [Fact]
        public void RocCurveStepsDownTheScores()
        {
            var results = RocCalculator.BuildClassificationResults(
                new[] { true, false, true, false, true }, new[] { 0.9, 0.8, 0.5, 0.5, 0.1 });

            var roc = RocCalculator.CalculateRoc(results);

            Assert.Equal(new[] { 0, 1 / 3.0, 1 / 3.0, 2 / 3.0, 1 }, roc.Select(p => p.TruePositiveRate));
            Assert.Equal(new[] { 0, 0, 0.5, 1, 1 }, roc.Select(p => p.FalsePositiveRate));
            Assert.Equal(new[] { 1.9, 0.9, 0.8, 0.5, 0.1 }, roc.Select(p => p.ClassificationScore));

            var read = OperatingPoint.Parse(roc[3].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            Assert.Equal(0.5, read.ClassificationScore);
            Assert.Equal(0.66667, read.TruePositiveRate);
            Assert.Equal(1, read.FalsePositiveRate);
        }

        // A plug-in named by its file is loaded from beside the library, checked to carry the
        // library's own public key, and the single class assignable to T is created with the given
        // arguments.
        [Fact]
        public void ClassFactoryCreatesPluginsSignedLikeItself()
        {
            var image = ClassFactory<ISimpleImage>.Create("Utilities.Tests.dll", 2, 3, 6, new byte[18]);
            Assert.Equal("bgr", image.Name);
            Assert.Equal(3, image.Height);

            var error = Assert.Throws<Exception>(() => ClassFactory<ISimpleImage>.GetAssembly("Newtonsoft.Json.dll"));
            Assert.StartsWith("Invalid signature", error.Message);
            Assert.Throws<FileNotFoundException>(() => ClassFactory<ISimpleImage>.GetAssembly("Missing.Plugin.dll"));
        }

        // The frame rate comes from the first line whose value parses; image files are picked by
        // extension, whatever its case.
        [Fact]
        public void BatchFilesAreReadBack()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Utilities.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var log = Path.Combine(folder, InterApplicationExchangeFiles.FrameRateSummaryFileOneLinePerLprFilesRun);
                File.WriteAllLines(log, new[] { "Run 3", "Number of images per second: n/a", "Number of images per second: 12 fps", "Number of images per second: 30 fps" });
                Assert.Equal(12f, InterApplicationExchangeFiles.GetFrameRate(log));

                File.WriteAllText(Path.Combine(folder, "A.JPG"), "");
                File.WriteAllText(Path.Combine(folder, "b.pgm"), "");
                Assert.Equal(new[] { "A.JPG", "b.pgm" }, FilesUtilities.GetImagePaths(folder).Select(Path.GetFileName).OrderBy(n => n));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // A cumulative histogram is written to the data sheet: the title over the values, the bins
        // from the first one down, each value the running share of the total; an empty one is refused.
        [Fact]
        public void HistogramIsWrittenToTheDataSheet()
        {
            var excel = new Excel();
            excel.ShowSingleHistogram(new uint[] { 1, 3 }, "Reads", 5, Excel.HistogramType.Cumulative);

            // The spreadsheet program's data sheet (its stand-in keeps the written cells).
            var sheet = typeof(Excel).GetField("m_xlDataWorkSheet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(excel);
            var cells = (Dictionary<Tuple<int, int>, object>)sheet.GetType().GetField("m_values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sheet);
            Assert.Equal("Reads", cells[Tuple.Create(1, 2)]);
            Assert.Equal(new object[] { 5, 0.25f, 6, 1f }, new[] { cells[Tuple.Create(2, 1)], cells[Tuple.Create(2, 2)], cells[Tuple.Create(3, 1)], cells[Tuple.Create(3, 2)] });

            Assert.Throws<Exception>(() => excel.ShowSingleHistogram(new uint[0], "Reads", 0, Excel.HistogramType.Counts));
        }

        // BGR rows (with padding) are split into R, G and B channels; grey weighs them 30/59/11.
        [Fact]
        public void RgbImageUnpacksBgrRows()
        {
            var image = new RgbImage(new BgrImage(2, 1, 8, new byte[] { 10, 20, 30, 0, 0, 200, 0, 0 }));

            Assert.Equal(System.Drawing.Color.FromArgb(30, 20, 10), image[0, 0]);
            Assert.Equal(200, image[RgbImage.RgbColorChannel.R, 1, 0]);
            Assert.Equal(new byte[] { 21, 60 }, image.ToGrayScale().Data);
            Assert.Throws<ArgumentException>(() => new RgbImage(new BgrImage(1, 1, 1, new byte[1], 8)));
        }

        // The preset controls take their pictures from the library's resources and size to them;
        // an image control takes a state only when it has a picture for it.
        [Fact]
        public void ImageControlsShowTheirPictures()
        {
            var ok = new ButtonV4 { ButtonType = ButtonV4.StyleType.OK };
            Assert.NotNull(ok.NormalImage);
            Assert.NotNull(ok.DisabledImage);

            var logo = new PictureBoxLogo();
            Assert.Equal(logo.Image.Size, logo.Size);

            var check = new HoverCheckBox { NormalUncheckedImage = ok.NormalImage };
            ImageState? raised = null;
            check.ImageStateChanged += (s, e) => raised = e.ImageState;
            check.Press();
            Assert.Equal(ImageState.Normal, check.ImageState);
            Assert.Null(raised);

            check.PressedUncheckedImage = ok.NormalImage;
            check.Press();
            Assert.Equal(ImageState.Pressed, check.ImageState);
            Assert.Equal(ImageState.Pressed, raised);
        }

        private class HoverCheckBox : ImageCheckBox
        {
            public void Press()
            {
                OnMouseDown(this, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 1, 1, 0));
            }
        }
    }
}
