using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.QualaZo.Patroller.Controls.CentralPane;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Pages
{
    /// <summary>
    /// The page that shows the tire images of a read, read-only, in a tire images strip.
    /// </summary>
    [Task(TaskGuids.Patroller.TireImageViewerString, "STE_LABEL_IMAGE_TYPE_TIRE", "{00000000-0000-0000-0000-000000000000}")]
    public sealed class TireImageViewerPresenter : PageBase
    {
        public TireImageViewerPresenter(IWorkspace workspace)
        {
            View = new TireImagesStrip { IsReadOnly = true, EnableQuerying = true };
            View.Initialize(workspace);
        }

        public TireImagesStrip View { get; }

        public Read Read
        {
            get { return View.Read; }
            set { View.Read = value; }
        }
    }
}
