using System;
using System.Collections.Generic;
using QualaZo.Common.Utilities;
using Lantedor.QualaZo.Patroller.Common.Commands;
using Lantedor.Utils;
using Lantedor.Workspace;
using Lantedor.Workspace.Commands;

namespace Lantedor.QualaZo.Patroller.Common.Commands
{
    /// <summary>
    /// Attribute for workspace commands.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WorkspaceCommandAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the list of supported applications.
        /// </summary>
        public List<ApplicationType> SupportedApplications { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkspaceCommandAttribute()
        {
            // Starts empty so an attribute declared with no arguments still exposes a non-null
            // list.
            SupportedApplications = new List<ApplicationType>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameters">list of applications</param>
        public WorkspaceCommandAttribute(params ApplicationType[] parameters) : this()
        {
            // Copies the params array into a new list, replacing the empty list set by the chained
            // constructor.
            SupportedApplications = new List<ApplicationType>(parameters);
        }
    }

    /// <summary>
    /// Base class for workspace commands that contains basic functionality.
    /// </summary>
    [WorkspaceCommand(ApplicationType.LPR)]
    public abstract class WorkspaceCommand : CommandInfo, IWorkspaceCommand
    {
        #region Commands

        /// <summary>
        /// Occurs when the <see cref="WorkspaceCommand"/> is evaluated.
        /// </summary>
        public event EventHandler<EvaluateCommandEventArgs> EvaluateCommand
        {
            // Handlers are held weakly, so subscribing does not keep the subscriber alive, and
            // CombineUnique keeps a handler from being registered twice.
            add { m_wkeEvaluate = WeakMulticastDelegate.CombineUnique(m_wkeEvaluate, value); }
            remove { m_wkeEvaluate = WeakMulticastDelegate.Remove(m_wkeEvaluate, value); }
        }

        /// <summary>
        /// Occurs when the <see cref="WorkspaceCommand"/> is executed.
        /// </summary>
        public event EventHandler<ExecuteCommandEventArgs> ExecuteCommand
        {
            add { m_wkeExecute = WeakMulticastDelegate.CombineUnique(m_wkeExecute, value); }
            remove { m_wkeExecute = WeakMulticastDelegate.Remove(m_wkeExecute, value); }
        }

        /// <summary>
        /// Evaluate the state of the command.
        /// </summary>
        public virtual void Evaluate(EvaluateCommandEventArgs args)
        {
            // The field stays null until the first handler is added, so evaluating a command with
            // no subscribers does nothing.
            if (m_wkeEvaluate != null)
            {
                m_wkeEvaluate.InvokeSafe(args);
            }
        }

        /// <summary>
        /// Execute the command using the parameters passed in <paramref name="args"/>
        /// </summary>
        public virtual void Execute(ExecuteCommandEventArgs args)
        {
            if (m_wkeExecute != null)
            {
                // Handlers are called through InvokeSafe rather than a direct delegate call.
                m_wkeExecute.InvokeSafe(args);
            }
        }

        /// <summary>
        /// Verify that a command implementation supports a specific gesture.
        /// </summary>
        public override bool IsInputGestureTypeSupported(CommandGesturesType gestureType)
        {
            // Returns true if any one of the Menu, Shortcut, Event or Toolbar flags is set, so a
            // combined value such as Menu | Shortcut is accepted.
            return ((gestureType & CommandGesturesType.Menu) == CommandGesturesType.Menu ||
                    (gestureType & CommandGesturesType.Shortcut) == CommandGesturesType.Shortcut ||
                    (gestureType & CommandGesturesType.Event) == CommandGesturesType.Event ||
                    (gestureType & CommandGesturesType.Toolbar) == CommandGesturesType.Toolbar);
        }

        /// <summary>
        /// Gets the type of argument required by the command
        /// </summary>
        public virtual Type ArgumentType
        {
            // Null means the command takes no typed argument unless a subclass overrides this.
            get { return null; }
        }

        /// <summary>
        /// Gets an identifier specific to the feature
        /// </summary>
        /// <remarks>
        /// If the feature id is specified, then the command will be hidden on the server if licenses for the associated feature
        /// is not installed on the server.
        /// </remarks>
        public virtual Guid FeatureId
        {
            // Guid.Empty means no feature is tied to the command, so it is not hidden for
            // licensing.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Gets a boolean specifying if the command can be run remotely.
        /// </summary>
        public virtual bool IsLocalOnly
        {
            // Defaults to local only, and a subclass must override this to allow running the
            // command remotely.
            get { return true; }
        }

        /// <summary>
        /// Gets the priority to execute the command relatively to other commands that are executed by the same event.
        /// </summary>
        public virtual int Priority
        {
            // All commands share priority 0 unless a subclass overrides it.
            get { return 0; }
        }

        /// <summary>
        /// Gets the scope in which the command is valid.
        /// </summary>
        public virtual CommandScope Scope
        {
            get { return CommandScope.Entity; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        protected WorkspaceCommand(IWorkspace workspace)
            : base(workspace)
        {
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Both delegates stay null until a handler subscribes, and the Evaluate and Execute
        /// methods check for that null.
        /// </summary>
        private WeakMulticastDelegate m_wkeEvaluate;
        private WeakMulticastDelegate m_wkeExecute;

        #endregion
    }
}
