/*
 * The page that lets the user straighten and zoom a tire image of an overtime read. It shows its
 * view with the image it is given; when the view closes, the page keeps the edited picture and
 * tells whoever opened it through PageClosed.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Pages
{
    [Task(TaskGuids.Patroller.TireImageEditorString, "STE_LABEL_IMAGE_TYPE_TIRE", "{00000000-0000-0000-0000-000000000000}")]
    public sealed class TireImageEditorPage : PageBase
    {
        public TireImageEditorPage(IWorkspace workspace)
        {
            View = new TireImageEditorPageView();
            View.Initialize(this, workspace);
            View.PageViewClosed += OnPageViewClosed;
        }

        /// <summary>
        /// Raised once the view has closed and ManipulatedBitmap holds the edited picture.
        /// </summary>
        public event EventHandler PageClosed;

        /// <summary>
        /// Gets the view of the page.
        /// </summary>
        public TireImageEditorPageView View { get; }

        /// <summary>
        /// Gets or sets the tire image to edit.
        /// </summary>
        public ImageSource TireImage { get; set; }

        /// <summary>
        /// Gets or sets the picture as the user left it.
        /// </summary>
        public BitmapSource ManipulatedBitmap { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                View.PageViewClosed -= OnPageViewClosed;
            }

            base.Dispose(disposing);
        }

        private void OnPageViewClosed(object sender, EventArgs e)
        {
            PageClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
