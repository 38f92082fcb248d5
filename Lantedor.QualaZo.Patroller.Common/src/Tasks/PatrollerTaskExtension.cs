using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;
using System;
using System.Threading;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Common.Tasks
{
    /// <summary>
    /// Base task extension for the Patroller application
    /// </summary>
    public class PatrollerTaskExtension : TaskExtensionBase, IPatrollerTaskExtension
    {
        /// <summary>
        /// The page displayed by this task
        /// </summary>
        protected PageBase m_page;

        private bool m_isEnabled = true;

        /// <summary>
        /// Gets a value that indicates if the task can be executed
        /// </summary>
        public override bool CanExecute
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the task icon
        /// </summary>
        public override ImageSource Icon
        {
            get { return base.Icon; }
            set
            {
                if (value != Icon)
                {
                    base.Icon = value;
                    FirePropertyChanged("Icon");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the task is enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set
            {
                if (value != m_isEnabled)
                {
                    m_isEnabled = value;
                    FirePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the task is toggled
        /// </summary>
        public virtual bool IsToggled { get; set; }

        /// <summary>
        /// Gets whether the task supports being toggled
        /// </summary>
        public virtual bool IsToggleSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the task name
        /// </summary>
        public override string Name
        {
            get { return base.Name; }
            set
            {
                if (value != Name)
                {
                    base.Name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The patroller
        /// </summary>
        public IPatroller Patroller { get; private set; }

        /// <summary>
        /// Gets the color used when the task is toggled
        /// </summary>
        public virtual Brush ToggledColor
        {
            get { return Brushes.HotPink; }
        }

        /// <summary>
        /// The workspace
        /// </summary>
        public IPatrollerWorkspace Workspace { get; private set; }

        /// <summary>
        /// Constructs a task from its descriptor
        /// </summary>
        public PatrollerTaskExtension(ITaskDescriptorBase taskDescriptor)
        {
            Name = taskDescriptor.Name;
            Icon = taskDescriptor.Thumbnail;
            Id = taskDescriptor.Identifier;
            Category = taskDescriptor.Category;
            Priority = taskDescriptor.Order;
        }

        /// <summary>
        /// Constructs a task with a new identifier and the given priority
        /// </summary>
        protected PatrollerTaskExtension(int priority)
        {
            Id = Guid.NewGuid();
            Priority = priority;
        }

        protected override void Dispose(bool disposing)
        {
            if (m_page != null)
            {
                m_page.Dispose();
                m_page = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Displays the page associated with this task
        /// </summary>
        public override bool Execute(string name)
        {
            MessageManager.This.PostInfo("User Action", string.Format("Patroller '{0}' task button clicked.", Name));

            var pageService = Workspace.Services.Get<IPageService>();
            if (pageService != null)
            {
                var page = pageService.DisplayPage(Id);
                if (page == null)
                {
                    MessageManager.This.PostWarning("Patroller", string.Format("PageService could not find page '{0}' for user action '{1}'. Action will be ignored.", Id, Name));
                }

                return page != null;
            }

            MessageManager.This.PostWarning("Patroller", "Could not find IPageService in workspace services. Action '" + Name + "' will be ignored.");
            return false;
        }

        /// <summary>
        /// Initializes the task with the Patroller workspace
        /// </summary>
        public override void Initialize(IWorkspace workspace)
        {
            Guard.ArgumentNotNull(workspace, "workspace");

            if (!(workspace is IPatrollerWorkspace))
            {
                throw new InvalidOperationException("Cannot initialize this class outside the Patroller application");
            }

            base.Initialize(workspace);
            Workspace = (IPatrollerWorkspace)workspace;
            Patroller = Workspace.Patroller;
        }

        /// <summary>
        /// Runs the action on a worker thread when called from the dispatcher thread, otherwise runs it directly
        /// </summary>
        protected System.Threading.Tasks.Task ExecuteOffDispatcherThread(Action action)
        {
            if (Thread.CurrentThread == Dispatcher.Thread)
            {
                return System.Threading.Tasks.Task.Run(action);
            }

            action();
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
