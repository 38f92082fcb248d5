using System.Windows.Controls;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.QualaZo.Patroller.Controls.CentralPane;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Pages
{
    /// <summary>
    /// The page that shows the tire images of a read in a tire images strip, which queries them as
    /// the read is set; or, for a hit, its two reads in a tires selector, where the tire images of
    /// an active hit are chosen and edited.
    /// </summary>
    [Task(TaskGuids.Patroller.TireImageViewerString, "STE_LABEL_IMAGE_TYPE_TIRE", "{00000000-0000-0000-0000-000000000000}")]
    public sealed class TireImageViewerPresenter : PageBase
    {
        private readonly IWorkspace m_workspace;
        private readonly TireImagesStrip m_strip;
        private TiresSelector m_selector;

        public TireImageViewerPresenter(IWorkspace workspace)
        {
            m_workspace = workspace;
            m_strip = new TireImagesStrip { EnableQuerying = true };
            m_strip.Initialize(workspace);
            View = new ContentControl { Content = m_strip };
        }

        /// <summary>
        /// Gets the view of the page: the strip of the read, or the selector of the hit.
        /// </summary>
        public ContentControl View { get; }

        public Read Read
        {
            get { return m_strip.Read; }
            set { m_strip.Read = value; }
        }

        /// <summary>
        /// Gets or sets the hit whose reads' tire images are shown; setting it shows the selector.
        /// </summary>
        public Hit Hit
        {
            get { return m_selector?.Hit; }
            set
            {
                if (m_selector == null)
                {
                    m_selector = new TiresSelector();
                    m_selector.Initialize(m_workspace);
                }

                m_selector.Hit = value;
                View.Content = m_selector;
            }
        }
    }
}
