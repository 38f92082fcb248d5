/*
 * The rest of ExcelInterface: starting the spreadsheet application on first use, and a new
 * workbook with its data and chart worksheets whenever none is open (first use, or after the user
 * closed the workbook, which the before-close handler reports by nulling it).
 */
using Microsoft.Office.Interop.Excel;

namespace QualaZo.Common.Utilities.ExcelInterface
{
    public sealed partial class ExcelInterface
    {
        private void InitIfNecessary()
        {
            if (m_xlApp == null)
            {
                m_xlApp = new Microsoft.Office.Interop.Excel.Application();
                m_xlApp.WorkbookBeforeClose += WorkbookBeforeCloseHandler;
            }

            if (m_xlWorkBook == null)
            {
                m_closing = false;
                m_xlWorkBook = m_xlApp.Workbooks.Add(m_misValue);
                m_xlDataWorkSheet = (Worksheet)m_xlWorkBook.Worksheets.get_Item(1);
                m_xlChartWorkSheet = (Worksheet)m_xlWorkBook.Worksheets.Add(m_misValue, m_xlDataWorkSheet, m_misValue, m_misValue);
            }
        }
    }
}
