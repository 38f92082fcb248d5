/*
 * The pages of the Patroller (log-in, city choice, quit, ...), shown one at a time over the panes of
 * the monitor window. A page is a class marked with a TaskAttribute, found in the program and in the
 * modules that Patroller.Modules.xml names, and created with the workspace. Pages queued with
 * AddNextPage are shown, in order, as the current one closes. A page shown without closing the
 * active one goes over it, and the one under it shows again as it closes. The window offers to
 * close the page only where it was displayed with allowClosing; other pages close themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Monitors
{
    public sealed class PageService : IPageService
    {
        private readonly Lantedor.Workspace.Workspace m_workspace;
        private readonly MonitorWindow m_window;
        private readonly Queue<KeyValuePair<Guid, IPage>> m_nextPages = new Queue<KeyValuePair<Guid, IPage>>();
        private readonly Stack<Tuple<Guid, IPage, bool>> m_pagesUnder = new Stack<Tuple<Guid, IPage, bool>>();
        private List<TaskDescriptorBase> m_descriptors;
        private IPage m_currentPage;

        public PageService(Lantedor.Workspace.Workspace workspace, MonitorWindow window)
        {
            m_workspace = workspace;
            m_window = window;
        }

        public Guid CurrentPageId { get; private set; }

        public bool AllowClosing { get; private set; } = true;

        public IPage AddNextPage(Guid pageId)
        {
            var page = CreatePage(pageId);
            if (m_currentPage == null)
            {
                DisplayPage(pageId, page, false, false);
            }
            else
            {
                m_nextPages.Enqueue(new KeyValuePair<Guid, IPage>(pageId, page));
            }

            return page;
        }

        public void ClosePage()
        {
            CloseCurrentPage();
            if (m_pagesUnder.Count > 0)
            {
                var under = m_pagesUnder.Pop();
                DisplayPage(under.Item1, under.Item2, false, under.Item3);
            }
            else if (m_nextPages.Count > 0)
            {
                var next = m_nextPages.Dequeue();
                DisplayPage(next.Key, next.Value, false, false);
            }
        }

        public IPage DisplayPage(Guid pageId)
        {
            return DisplayPage(pageId, true, false);
        }

        public IPage DisplayPage(Guid pageId, bool closeActivePage)
        {
            return DisplayPage(pageId, closeActivePage, false);
        }

        public IPage DisplayPage(Guid pageId, bool closeActivePage, bool allowClosing)
        {
            var page = CreatePage(pageId);
            DisplayPage(pageId, page, closeActivePage, allowClosing);
            return page;
        }

        public T DisplayPage<T>(Guid pageId) where T : IPage
        {
            return (T)DisplayPage(pageId);
        }

        public void DisplayPage(IPage page, bool closeActivePage)
        {
            var descriptor = Descriptors.FirstOrDefault(candidate => candidate.Type == page?.GetType());
            DisplayPage(descriptor?.Identifier ?? Guid.Empty, page, closeActivePage, false);
        }

        public ITaskDescriptorBase GetDescriptor(Guid pageId)
        {
            return Descriptors.FirstOrDefault(descriptor => descriptor.Identifier == pageId);
        }

        /// <summary>
        /// The pages of the program and of its modules, read once.
        /// </summary>
        private IEnumerable<TaskDescriptorBase> Descriptors
        {
            get
            {
                if (m_descriptors == null)
                {
                    var pageTypes = m_workspace.GetPlugins<IPage>().Concat(typeof(PageService).Assembly.GetTypes()
                        .Where(type => type.IsClass && !type.IsAbstract && typeof(IPage).IsAssignableFrom(type)));
                    m_descriptors = new List<TaskDescriptorBase>();
                    foreach (var type in pageTypes.Distinct())
                    {
                        var descriptor = new TaskDescriptorBase(type);
                        descriptor.Initialize();
                        if (descriptor.IsValid)
                        {
                            m_descriptors.Add(descriptor);
                        }
                    }
                }

                return m_descriptors;
            }
        }

        private IPage CreatePage(Guid pageId)
        {
            var descriptor = GetDescriptor(pageId) as TaskDescriptorBase;
            if (descriptor == null)
            {
                throw new InvalidOperationException($"No visible page with identifier {pageId} was found.");
            }

            return (IPage)Activator.CreateInstance(descriptor.Type, (Lantedor.Workspace.IWorkspace)m_workspace);
        }

        private void DisplayPage(Guid pageId, IPage page, bool closeActivePage, bool allowClosing)
        {
            if (closeActivePage)
            {
                CloseCurrentPage();
            }
            else if (m_currentPage != null)
            {
                m_pagesUnder.Push(Tuple.Create(CurrentPageId, m_currentPage, AllowClosing));
            }

            m_currentPage = page;
            CurrentPageId = pageId;
            AllowClosing = allowClosing;
            m_window.ShowPage(page as UIElement ?? (UIElement)(page as Pages.TireImageEditorPage)?.View ?? (page as Pages.TireImageViewerPresenter)?.View);
        }

        private void CloseCurrentPage()
        {
            var page = m_currentPage;
            m_currentPage = null;
            CurrentPageId = Guid.Empty;
            AllowClosing = true;
            m_window.ShowPage(null);
            (page as IDisposable)?.Dispose();
        }
    }
}
