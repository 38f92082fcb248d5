/*
 * Base for the context handed to contextual actions: it records the UI element under the mouse
 * when the context was captured, fixed at construction, while each subclass reports through Id
 * which kind of context it is.
 */
using System.Windows;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Common.ContextualActions
{
    public abstract class ContextualActionContext : IContextualActionContext
    {
        #region Properties Public

        public abstract System.Guid Id { get; }

        /// <summary>
        /// Gets the user interface element target under mouse at the time of capturing context
        /// </summary>
        public UIElement Target { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="target">User interface element target under mouse at the time of interaction</param>
        protected ContextualActionContext(UIElement target)
        {
            Target = target;
        }

        #endregion
    }
}
