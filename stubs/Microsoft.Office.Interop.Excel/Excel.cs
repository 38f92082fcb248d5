// Stand-in for Microsoft.Office.Interop.Excel, the COM interop of the Excel spreadsheet program (a
// Windows host that no registry serves). A plain in-memory stand-in: a workbook holds worksheets
// whose cells keep the values written to them, charts only keep their settings, and nothing is
// shown. There is no active window.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlChartType
    {
        xl3DColumn,
        xlColumnClustered,
        xlXYScatterLines
    }

    public enum XlReferenceStyle
    {
        xlA1
    }

    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);

    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public bool Visible { get; set; }

        public Window ActiveWindow
        {
            get { return null; }
        }

        public Workbooks Workbooks { get; private set; }

        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;

        public void Quit()
        {
        }

        internal void RaiseWorkbookBeforeClose(Workbook workbook, ref bool cancel)
        {
            WorkbookBeforeClose?.Invoke(workbook, ref cancel);
        }
    }

    public class Window
    {
        public double Height { get; set; }
        public double Width { get; set; }
    }

    public class Workbooks
    {
        private readonly Application m_application;
        private int m_count;

        internal Workbooks(Application application)
        {
            m_application = application;
        }

        public Workbook Add(object Template)
        {
            return new Workbook(m_application, "Book" + (++m_count));
        }
    }

    public class Workbook
    {
        private readonly Application m_application;

        internal Workbook(Application application, string name)
        {
            m_application = application;
            FullName = name;
            Worksheets = new Sheets();
            Worksheets.Add(null, null, null, null);
        }

        public string FullName { get; private set; }

        public Sheets Worksheets { get; private set; }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            bool cancel = false;
            m_application.RaiseWorkbookBeforeClose(this, ref cancel);
        }
    }

    public class Sheets
    {
        private readonly List<Worksheet> m_sheets = new List<Worksheet>();

        /// <summary>Index is 1-based.</summary>
        public object get_Item(object Index)
        {
            return m_sheets[Convert.ToInt32(Index) - 1];
        }

        /// <summary>Adds a sheet after the given one, else at the end.</summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            var sheet = new Worksheet();
            int position = After is Worksheet after ? m_sheets.IndexOf(after) + 1 : m_sheets.Count;
            m_sheets.Insert(position, sheet);
            return sheet;
        }
    }

    public class Worksheet
    {
        private readonly Dictionary<Tuple<int, int>, object> m_values = new Dictionary<Tuple<int, int>, object>();
        private readonly ChartObjects m_chartObjects = new ChartObjects();

        public Worksheet()
        {
            Cells = new Range(this, 1, 1);
        }

        /// <summary>All cells; index it by row and column, both 1-based.</summary>
        public Range Cells { get; private set; }

        public object ChartObjects(object Index)
        {
            return m_chartObjects;
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            return new Range(this, 1, 1);
        }

        public void Activate()
        {
        }

        internal void SetValue(int row, int column, object value)
        {
            m_values[Tuple.Create(row, column)] = value;
        }
    }

    public class Range
    {
        private readonly Worksheet m_sheet;
        private readonly int m_row;
        private readonly int m_column;

        internal Range(Worksheet sheet, int row, int column)
        {
            m_sheet = sheet;
            m_row = row;
            m_column = column;
        }

        /// <summary>Reading gives the cell's range; writing sets the cell's value.</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(m_sheet, m_row + Convert.ToInt32(RowIndex) - 1, m_column + Convert.ToInt32(ColumnIndex) - 1); }
            set { m_sheet.SetValue(m_row + Convert.ToInt32(RowIndex) - 1, m_column + Convert.ToInt32(ColumnIndex) - 1, value); }
        }

        /// <summary>A1-style address such as $D$11.</summary>
        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            string letters = string.Empty;
            for (int column = m_column; column > 0; column = (column - 1) / 26)
                letters = (char)('A' + (column - 1) % 26) + letters;

            return (true.Equals(ColumnAbsolute) ? "$" : "") + letters + (true.Equals(RowAbsolute) ? "$" : "") + m_row;
        }
    }

    public class ChartObjects
    {
        public ChartObject Add(double Left, double Top, double Width, double Height)
        {
            return new ChartObject();
        }
    }

    public class ChartObject
    {
        public Chart Chart { get; } = new Chart();
    }

    public class Chart
    {
        public XlChartType ChartType { get; set; }
        public object DepthPercent { get; set; }
        public object Rotation { get; set; }
        public bool HasLegend { get; set; }
        public bool HasTitle { get; set; }
        public ChartTitle ChartTitle { get; } = new ChartTitle();

        public void SetSourceData(Range Source, object PlotBy)
        {
        }

        public object ChartGroups(object Index)
        {
            return new ChartGroup();
        }
    }

    public class ChartTitle
    {
        public string Caption { get; set; }
    }

    public class ChartGroup
    {
        public int GapWidth { get; set; }
    }
}
