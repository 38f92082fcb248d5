using System;
using Lantedor.Workspace.Pages;
using Lantedor.Workspace.Services;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// A service for <see cref="IWorkspace"/> pages management.
    /// </summary>
    public interface IPageService : IService
    {
        /// <summary>
        /// The current page.
        /// </summary>
        Guid CurrentPageId { get; }

        /// <summary>
        /// Gets whether the current page may be closed.
        /// </summary>
        bool AllowClosing { get; }

        /// <summary>
        /// Adds a page in the next page dequeue.
        /// </summary>
        /// <returns>The page instance.</returns>
        IPage AddNextPage(Guid pageId);
        
        /// <summary>
        /// Close the current page
        /// </summary>
        void ClosePage();

        /// <summary>
        /// Displays the page whose descriptor has the specified identifier.
        /// </summary>
        /// <param name="pageId">The search identifier.</param>
        /// <returns>The page instance.</returns>
        /// <exception cref="Exception">No visible page with specified identifier was found.</exception>
        /// <remarks>
        /// The the descriptor identifier will only be found if the Visible attribute specified in the .taskinfo file is set to True.
        /// Otherwise, only tasks explicitly defined in the shortcuts will be found.
        /// </remarks>
        IPage DisplayPage(Guid pageId);

        /// <summary>
        /// Displays the page whose descriptor has the specified identifier.
        /// </summary>
        /// <param name="pageId">The search identifier.</param>
        /// <param name="closeActivePage">Whether or not the curren tpage should be closed.</param>
        /// <remarks>
        /// The the descriptor identifier will only be found if the Visible attribute specified in the .taskinfo file is set to True.
        /// Otherwise, only tasks explicitly defined in the shortcuts will be found.
        /// </remarks>
        /// <returns>The page instance.</returns>
        IPage DisplayPage(Guid pageId, bool closeActivePage);

        /// <summary>
        /// Displays the page whose descriptor has the specified identifier.
        /// </summary>
        /// <param name="pageId">The search identifier.</param>
        /// <param name="closeActivePage">Whether or not the current page should be closed.</param>
        /// <param name="allowClosing">Whether or not the displayed page may be closed.</param>
        /// <returns>The page instance.</returns>
        IPage DisplayPage(Guid pageId, bool closeActivePage, bool allowClosing);

        /// <summary>
        /// Displays the page whose descriptor has the specified identifier.
        /// </summary>
        /// <param name="pageId">The search identifier.</param>
        /// <returns>The page instance.</returns>
        /// <remarks>
        /// The the descriptor identifier will only be found if the Visible attribute specified in the .taskinfo file is set to True.
        /// Otherwise, only tasks explicitly defined in the shortcuts will be found.
        /// </remarks>
        T DisplayPage<T>(Guid pageId) where T : IPage;

        /// <summary>
        /// Displays the provided page as the active page.
        /// </summary>
        void DisplayPage(IPage page, bool closeActivePage);

        /// <summary>
        /// Gets the descriptor for the page.
        /// </summary>
        /// <param name="pageId">The search identifier.</param>
        /// <returns>The descriptor instance.</returns>
        Tasks.ITaskDescriptorBase GetDescriptor(Guid pageId);
    }
}
