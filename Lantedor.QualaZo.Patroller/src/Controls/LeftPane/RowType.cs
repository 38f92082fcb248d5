/*
 * Declares two row kinds as an internal enum, with default values 0 and 1.
 */
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Patroller.Core;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Patroller.Controls.LeftPane
{
    /// <summary>
    /// Row type.
    /// </summary>
    internal enum RowType
    {
        MapContextImage,
        Info
    }
}
