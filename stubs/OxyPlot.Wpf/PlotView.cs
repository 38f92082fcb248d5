// Stand-in for OxyPlot.Wpf (PlotView, PngExporter, ConverterExtensions): the view holds the plot
// model it shows and attaches itself to it, so the model's PlotView is set; it draws nothing. The
// exporter writes a PNG of the given size filled with the background colour.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    public class PlotView : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model", typeof(PlotModel), typeof(PlotView), new PropertyMetadata(null, OnModelChanged));

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public PlotModel ActualModel => Model;

        Model IView.ActualModel => Model;

        public IController ActualController { get; } = new PlotController();

        public OxyRect ClientArea => new OxyRect(0, 0, ActualWidth, ActualHeight);

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPlotModel)e.OldValue)?.AttachPlotView(null);
            ((IPlotModel)e.NewValue)?.AttachPlotView((PlotView)d);
        }

        public void InvalidatePlot(bool updateData = true)
        {
            ((IPlotModel)Model)?.Update(updateData);
        }

        public void HideTracker()
        {
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        public void SetClipboardText(string text)
        {
        }

        public void SetCursorType(CursorType cursorType)
        {
        }

        public void HideZoomRectangle()
        {
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
        }
    }

    public class PngExporter
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public OxyColor Background { get; set; }

        public void ExportToFile(IPlotModel model, string fileName)
        {
            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(Background.A, Background.R, Background.G, Background.B)),
                    null, new Rect(0, 0, Width, Height));
            }
            var bitmap = new RenderTargetBitmap(Width, Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(fileName))
            {
                encoder.Save(stream);
            }
        }
    }

    public static class ConverterExtensions
    {
        public static OxyColor ToOxyColor(this Brush brush)
        {
            var solid = brush as SolidColorBrush;
            return solid == null ? OxyColors.Undefined : OxyColor.FromArgb(solid.Color.A, solid.Color.R, solid.Color.G, solid.Color.B);
        }
    }
}
