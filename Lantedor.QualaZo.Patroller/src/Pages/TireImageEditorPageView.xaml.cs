/*
 * Code-behind for a WPF view that edits a tire image and closes on Escape or on a mouse press on
 * the page. Initialize must run before any close, because Close reads the workspace and page it
 * stores. On close, the zoomable image's edited bitmap is copied to the page, PageViewClosed is
 * raised, then the page service closes the page.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Controls;
using Lantedor.Windows.Controls.Zoom;
using Lantedor.Workspace;
using Label = System.Windows.Controls.Label;

namespace Lantedor.QualaZo.Patroller.Pages
{
    public partial class TireImageEditorPageView
    {
        private TireImageEditorPage m_page;
        private IWorkspace m_workspace;

        public event EventHandler PageViewClosed;

        public TireImageEditorPageView()
        {
            InitializeComponent();
        }

        private void OnControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Ends routing of the press, so it goes no further up the element tree.
            e.Handled = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Takes keyboard focus on load so that PreviewKeyDown receives the Escape key.
            Focus();
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
            else if (e.Key == Key.Tab)
            {
                // Tab is swallowed, so keyboard focus cannot move away from this view.
                e.Handled = true;
            }
        }

        private void OnPageMouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
            e.Handled = true;
        }

        public void Initialize(TireImageEditorPage page, IWorkspace workspace)
        {
            Guard.ArgumentNotNull(workspace, nameof(workspace));

            m_workspace = workspace;
            m_page = page;

            DataContext = m_page;
        }

        private void Close()
        {
            var pageService = m_workspace.Services.Get<IPageService>();
            // With no page service registered, nothing happens: the bitmap is not stored and no
            // event is raised.
            if (pageService != null)
            {
                // The bitmap is stored before the event, so PageViewClosed handlers see the edited
                // image.
                m_page.ManipulatedBitmap = m_zoomableImage.GetManipulatedBitmap();
                PageViewClosed?.Invoke(this, new EventArgs());
                pageService.ClosePage();
            }
        }
    }
}
