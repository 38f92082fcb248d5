using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.Sdk;
using Lantedor.Workspace.Tasks;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Patroller.Pages
{
    /// <summary>
    /// Which plate-entry field has focus. The member name PlatNumber is used as spelled, so
    /// renaming it breaks every use of it.
    /// </summary>
    public enum FocusedPart
    {
        /// <summary>
        /// The plate number textbox is focused.
        /// </summary>
        PlatNumber,

        /// <summary>
        /// The plate state is focused.
        /// </summary>
        PlateState
    }
}
