/*
 * Writes count histograms or numeric series into a data worksheet and draws a chart of them on a
 * separate chart worksheet, inside a spreadsheet application driven through COM interop. Each Show
 * method checks its input, calls InitIfNecessary, fills the data sheet from cell A1, sizes the
 * chart from the active window, builds the chart over the filled block and brings the chart sheet
 * to the front. Close and Dispose close the workbook without saving, quit the application and
 * release the COM objects. The close handler nulls the workbook when it is closed from outside,
 * unless Close is running.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace QualaZo.Common.Utilities.ExcelInterface
{
    public sealed partial class ExcelInterface : IDisposable
    {
        /// <summary>
        /// Passed wherever an optional COM argument should take its default.
        /// </summary>
        private readonly Object m_misValue = Missing.Value;
        private Microsoft.Office.Interop.Excel.Application m_xlApp;
        private Workbook m_xlWorkBook;
        private Worksheet m_xlDataWorkSheet;
        private Worksheet m_xlChartWorkSheet;

        /// <summary>
        /// Chart size in points. These defaults stay in use until SetChartSize finds an active
        /// window.
        /// </summary>
        private double m_chartHeight = 300;
        private double m_chartWidth = 250;

        private bool m_disposed;
        /// <summary>
        /// Set by Close so the before-close handler can tell this class's own close from a close
        /// done by the user.
        /// </summary>
        private bool m_closing;

        /// <summary>
        /// Counts writes raw bins, Relative writes bin/total, and Cumulative writes running
        /// sum/total, so its last row is 1.
        /// </summary>
        public enum HistogramType { Counts, Relative, Cumulative };

        #region IDisposable Members

        /// <summary>
        /// The finalizer is suppressed first. Disposal then runs Close exactly once, because
        /// m_disposed stops any second call.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    Close();
                }
            }

            m_disposed = true;
        }

        ~ExcelInterface()
        {
            // Passes false, so the finalizer never calls Close or touches the COM objects; it only
            // sets the flag.
            Dispose(false);
        }

        #endregion IDisposable Members

        [CLSCompliant(false)]
        public void ShowMultipleHistograms(uint[][] histograms, string[] titles, int firstBin, HistogramType histogramType, string caption)
        {
            if (histograms == null || titles == null)
            {
                throw new Exception("ExcelInterface.ShowMultipleHistograms invalid input");
            }

            foreach (uint[] histogram in histograms)
            {
                if (histogram == null)
                {
                    throw new Exception("ExcelInterface.ShowMultipleHistograms invalid input");
                }
            }

            var histogramCount = histograms.Length;
            // The longest histogram sets the row count, so histograms of different lengths can
            // share the bin column.
            int maxBins = 0;

            for (int i = 0; i < histogramCount; i++)
            {
                int histogramLength = histograms[i].Length;
                if (histogramLength > maxBins)
                {
                    maxBins = histogramLength;
                }
            }

            // Also rejects an empty outer array and a set in which every histogram is empty.
            if (histogramCount < 1 || maxBins < 1)
            {
                throw new Exception("ExcelInterface.ShowMultipleHistograms invalid input");
            }

            InitIfNecessary();

            m_xlDataWorkSheet.Cells[1, 1] = "";

            // Column A holds the bin labels from row 2 down; firstBin=5 with maxBins=3 gives A2=5,
            // A3=6, A4=7.
            for (int i = 0; i < maxBins; i++)
            {
                m_xlDataWorkSheet.Cells[i + 2, 1] = firstBin + i;
            }

            var total = new float[histogramCount];

            // find totals for relative scaling
            for (int j = 0; j < histogramCount; j++)
            {
                for (int i = 0, length = histograms[j].Length; i < length; i++)
                {
                    // Summed as float, so large totals do not wrap. An all-zero histogram gives
                    // 0/0, which is NaN, in the Relative and Cumulative modes.
                    total[j] += histograms[j][i];
                }
            }


            for (int j = 0; j < histogramCount; j++)
            {
                // Extra titles are ignored. Missing titles fall back to "Histogram n" with a
                // 1-based n.
                if (j < titles.Length)
                {
                    m_xlDataWorkSheet.Cells[1, j + 2] = titles[j];
                }
                else
                {
                    m_xlDataWorkSheet.Cells[1, j + 2] = "Histogram " + (j + 1);
                }

                // Reset for each histogram, so every column has its own cumulative curve.
                ulong running = 0;

                for (int i = 0, length = histograms[j].Length; i < length; i++)
                {
                    uint bin = histograms[j][i];
                    running += bin;

                    if (histogramType == HistogramType.Counts)
                    {
                        m_xlDataWorkSheet.Cells[i + 2, j + 2] = bin;
                    }
                    else if (histogramType == HistogramType.Relative)
                    {
                        m_xlDataWorkSheet.Cells[i + 2, j + 2] = (float)bin / total[j];
                    }
                    else if (histogramType == HistogramType.Cumulative)
                    {
                        m_xlDataWorkSheet.Cells[i + 2, j + 2] = (float)running / total[j];
                    }
                }

                for (int i = histograms[j].Length; i < maxBins; i++)
                {
                    m_xlDataWorkSheet.Cells[i + 2, j + 2] = "";
                }
            }

            // Bottom-right cell of the filled block; 3 histograms of 10 bins give row 11, column
            // 4, and the absolute address $D$11.
            var finalRange = (Range)m_xlDataWorkSheet.Cells[maxBins + 1, histogramCount + 1];
            string rangeAddress = finalRange.get_Address(true, true, XlReferenceStyle.xlA1, Type.Missing, Type.Missing);

            // store the chart bounds
            SetChartSize();

            // create the chart

            ChartObjects chartObjects = (ChartObjects)m_xlChartWorkSheet.ChartObjects(Type.Missing);
            // Placed 10 points from the top-left of the chart sheet, at the size SetChartSize just
            // stored.
            ChartObject chart = chartObjects.Add(10, 10, m_chartWidth, m_chartHeight);

            Chart chartPage = chart.Chart;

            chartPage.ChartType = XlChartType.xl3DColumn;
            chartPage.DepthPercent = 2000;
            chartPage.Rotation = 45;

            chartPage.HasLegend = true;
            
            // Row 1 and column A are included, so the headers become series names and the bin
            // numbers become the category labels.
            var chartRange = m_xlDataWorkSheet.get_Range("$A$1", rangeAddress);
            chartPage.SetSourceData(chartRange, m_misValue);

            var chartGroup = (ChartGroup)chartPage.ChartGroups(1);
            // A gap width of 0 makes the columns touch, as in a histogram.
            chartGroup.GapWidth = 0;

            if (!String.IsNullOrEmpty(caption))
            {
                chartPage.HasTitle = true;
                chartPage.ChartTitle.Caption = caption;
            }

            // Activation brings the chart sheet to the front.
            m_xlChartWorkSheet.Activate();
        }

        [CLSCompliant(false)]
        public void ShowSingleHistogram(uint[] histogram, string title, int firstBin, HistogramType histogramType)
        {
            if (histogram == null || title == null)
            {
                throw new Exception("ExcelInterface.ShowSingleHistogram invalid input");
            }

            int histogramLength = histogram.Length;

            if (histogramLength < 1)
            {
                throw new Exception("ExcelInterface.ShowSingleHistogram invalid input");
            }

            InitIfNecessary();

            // Uses only columns A and B: bin labels in A and values in B, with the title in B1 as
            // the header.
            m_xlDataWorkSheet.Cells[1, 1] = "";
            m_xlDataWorkSheet.Cells[1, 2] = title;

            float total = 0;

            for (int i = 0; i < histogramLength; i++)
            {
                total += histogram[i];
            }

            ulong running = 0;

            for (int i = 0; i < histogramLength; i++)
            {
                uint bin = histogram[i];
                running += bin;
                m_xlDataWorkSheet.Cells[i + 2, 1] = firstBin + i;

                if (histogramType == HistogramType.Counts)
                {
                    m_xlDataWorkSheet.Cells[i + 2, 2] = bin;
                }
                else if (histogramType == HistogramType.Relative)
                {
                    m_xlDataWorkSheet.Cells[i + 2, 2] = (float)bin / total;
                }
                else if (histogramType == HistogramType.Cumulative)
                {
                    m_xlDataWorkSheet.Cells[i + 2, 2] = (float)running / total;
                }
            }

            // Ends at column B, so the chart covers labels and values only.
            var finalRange = (Range)m_xlDataWorkSheet.Cells[histogramLength + 1, 2];
            string rangeAddress = finalRange.get_Address(true, true, XlReferenceStyle.xlA1, Type.Missing, Type.Missing);

            // store the chart bounds

            SetChartSize();

            // create the chart

            ChartObjects chartObjects = (ChartObjects)m_xlChartWorkSheet.ChartObjects(Type.Missing);
            ChartObject chart = chartObjects.Add(10, 10, m_chartWidth, m_chartHeight);
            Chart chartPage = chart.Chart;

            chartPage.ChartType = XlChartType.xlColumnClustered;

            var chartRange = m_xlDataWorkSheet.get_Range("$A$1", rangeAddress);
            chartPage.SetSourceData(chartRange, m_misValue);

            // Has no legend, since there is only one series, and no caption parameter.
            chartPage.HasLegend = false;

            var chartGroup = (ChartGroup)chartPage.ChartGroups(1);
            chartGroup.GapWidth = 0;

            m_xlChartWorkSheet.Activate();
        }

        public void ShowMultipleGraphs(double[][] data, string[] titles, string caption)
        {
            if (data == null || titles == null)
            {
                throw new Exception("ExcelInterface.ShowMultipleGraphs invalid input");
            }

            // data[0] holds the shared X values and every later array is one Y series, so at least
            // two arrays are required. titles[0] is read without a length check, so titles needs
            // at least one element.
            int numberOfGraphs = data.Length - 1;

            if (numberOfGraphs < 1)
            {
                throw new Exception("ExcelInterface.ShowMultipleGraphs invalid input");
            }

            foreach (double[] graph in data)
            {
                if (graph == null)
                {
                    throw new Exception("ExcelInterface.ShowMultipleGraphs invalid input");
                }
            }

            // Only the X array sets the row count; Y series are not checked for length.
            int graphLength = data[0].Length;

            if (graphLength < 1)
            {
                throw new Exception("ExcelInterface.ShowMultipleGraphs invalid input");
            }

            InitIfNecessary();
            m_xlDataWorkSheet.Cells[1, 1] = titles[0];

            for (int i = 0; i < graphLength; i++)
            {
                m_xlDataWorkSheet.Cells[i + 2, 1] = data[0][i];
            }

            for (int j = 0; j < numberOfGraphs; j++)
            {
                int length = data[j + 1].Length;

                if (j + 1 < titles.Length)
                {
                    m_xlDataWorkSheet.Cells[1, j + 2] = titles[j + 1];
                }
                else
                {
                    m_xlDataWorkSheet.Cells[1, j + 2] = "Graph " + (j + 1);
                }

                int i;
                for (i = 0; i < length; i++)
                {
                    m_xlDataWorkSheet.Cells[i + 2, j + 2] = data[j + 1][i];
                }

                // Blanks the cells below a shorter series so that values left by an earlier call
                // do not show in the chart. A series longer than X writes rows beyond the chart
                // range.
                for (; i < graphLength; i++)
                {
                    m_xlDataWorkSheet.Cells[i + 2, j + 2] = "";
                }
            }

            // Block size follows the X length and the series count; 2 series over 50 X values end
            // at $C$51.
            var finalRange = (Range)m_xlDataWorkSheet.Cells[graphLength + 1, numberOfGraphs + 1];
            string rangeAddress = finalRange.get_Address(true, true, XlReferenceStyle.xlA1, Type.Missing, Type.Missing);

            // store the chart bounds

            SetChartSize();

            // create the chart

            ChartObjects chartObjects = (ChartObjects)m_xlChartWorkSheet.ChartObjects(Type.Missing);
            ChartObject chart = chartObjects.Add(10, 10, m_chartWidth, m_chartHeight);
            Chart chartPage = chart.Chart;

            // A scatter chart takes column A as the X values of every series.
            chartPage.ChartType = XlChartType.xlXYScatterLines;
            var chartRange = m_xlDataWorkSheet.get_Range("$A$1", rangeAddress);
            chartPage.SetSourceData(chartRange, m_misValue);

            chartPage.HasLegend = true;

            if (!String.IsNullOrEmpty(caption))
            {
                chartPage.HasTitle = true;
                chartPage.ChartTitle.Caption = caption;
            }

            m_xlChartWorkSheet.Activate();
        }

        public bool Visible
        {
            get
            {
                // Reads false when no application exists; the setter is ignored in that case.
                return m_xlApp != null && m_xlApp.Visible;
            }
            set
            {
                if (m_xlApp != null)
                {
                    m_xlApp.Visible = value;
                }
            }
        }

        private void WorkbookBeforeCloseHandler(Workbook workbook, ref bool cancel)
        {
            // Matched by FullName, because closing any other workbook open in the same application
            // must not reset this one.
            if (m_xlWorkBook != null && workbook.FullName == m_xlWorkBook.FullName)
            {
                if (!m_closing)
                {
                    ReleaseObject(m_xlWorkBook);
                    m_xlWorkBook = null; //User has closed excel: Create a new one in next call.
                }
            }
        }

        public void Close()
        {
            // Set before the workbook closes, so the before-close handler does not also null the
            // field.
            m_closing = true;

            if (m_xlWorkBook != null)
            {
                // Closes the workbook without saving its changes.
                try
                {
                    m_xlWorkBook.Close(false, m_misValue, m_misValue);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
            }

            if (m_xlApp != null)
            {
                try
                {
                    m_xlApp.Quit();
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
            }

            // Released child first, then parent: sheets, workbook, application. Each field is
            // nulled afterwards, so a second Close does nothing.
            if (m_xlChartWorkSheet != null)
            {
                ReleaseObject(m_xlChartWorkSheet);
                m_xlChartWorkSheet = null;
            }

            if (m_xlDataWorkSheet != null)
            {
                ReleaseObject(m_xlDataWorkSheet);
                m_xlDataWorkSheet = null;
            }

            if (m_xlWorkBook != null)
            {
                ReleaseObject(m_xlWorkBook);
                m_xlWorkBook = null;
            }

            if (m_xlApp != null)
            {
                ReleaseObject(m_xlApp);
                m_xlApp = null;
            }
        }

        private static void ReleaseObject(Object obj)
        {
            try
            {
                // Errors are shown in a message box and not rethrown, so Close always moves on to
                // the remaining objects.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
            }
            catch (Exception ex)
            {
                MessageBox.Show("ExcelInterface: Exception Occured while releasing object " + ex);
            }
            finally
            {
                // Forces a collection after every release attempt, whether it succeeded or not.
                GC.Collect();
            }
        }

        private void SetChartSize()
        {
            // Leaves an 80-point margin, with a minimum of 100. A window 600 high and 800 wide
            // gives a chart 520 by 720; a window 150 high gives 100. Without an active window the
            // previous size is kept.
            if (m_xlApp.ActiveWindow != null)
            {
                m_chartHeight = Math.Max(100, m_xlApp.ActiveWindow.Height - 80);
                m_chartWidth = Math.Max(100, m_xlApp.ActiveWindow.Width - 80);
            }
        }


    }
}
