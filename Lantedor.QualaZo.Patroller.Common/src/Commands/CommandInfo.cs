/*
 * Base for descriptions of commands that can be triggered by keyboard shortcuts: subclasses supply
 * the identifier, name and which gesture types they accept, while this class keeps the workspace
 * and a list of key gestures. The list is created on first read of InputGestures and wired so that
 * any change to it raises InputGesturesModified, whose handlers are held through the
 * WeakMulticastDelegate helpers rather than a plain delegate field. IsInputSupported checks an
 * input event against the list, accepting keyboard gestures only on key-down.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Media;
using Lantedor.QualaZo.Common;
using Lantedor.Utils;
using Lantedor.Workspace;
using Lantedor.Workspace.Commands;
using Lantedor.Workspace.Commands.InputManagers;

namespace Lantedor.QualaZo.Patroller.Common.Commands
{
    /// <summary>
    /// An class that tells about a specific command.
    /// </summary>
    public abstract class CommandInfo : ICommandInfo
    {
        #region Fields

        /// <summary>
        /// Input gestures collection
        /// </summary>
        protected IKeyInputGestureCollection m_inputGestureCollection;

        /// <summary>
        /// Holds the InputGesturesModified handlers; it starts null, which the raise method checks
        /// for.
        /// </summary>
        private WeakMulticastDelegate m_wkeInputGesturesModified;

        #endregion

        #region Event

        /// <summary>
        /// Occurs when the input gestures are modified.
        /// </summary>
        public event EventHandler InputGesturesModified
        {
            add => m_wkeInputGesturesModified = WeakMulticastDelegate.CombineUnique(m_wkeInputGesturesModified, value);
            remove => m_wkeInputGesturesModified = WeakMulticastDelegate.Remove(m_wkeInputGesturesModified, value);
        }

        #endregion

        #region Properties Public

        /// <summary>
        /// The command <see cref="Guid"/> that each command has to define.
        /// </summary>
        public abstract Guid Id { get; }

        /// <summary>
        /// The name of the command.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the group.
        /// </summary>
        public virtual ICommandInfoGroup Group => null;

        /// <summary>
        /// Gets the icon (Title screen, etc.).
        /// </summary>
        public virtual ImageSource Icon => null;

        /// <summary>
        /// Gets the shape of the command (the graphical part without the text).
        /// </summary>
        public System.Windows.Media.Geometry ShapeGeometry => System.Windows.Media.Geometry.Empty;

        /// <summary>
        /// Gets the input gestures supported by the command.
        /// </summary>
        public IKeyInputGestureCollection InputGestures
        {
            get
            {
                // The getter is the only place that subscribes OnInputGestureCollectionChanged, so
                // a collection assigned directly to the protected field raises
                // InputGesturesModified only if it is wired the same way.
                if (m_inputGestureCollection == null)
                {
                    var newList = new KeyInputGestureCollection();
                    newList.CollectionChanged += OnInputGestureCollectionChanged;
                    m_inputGestureCollection = newList;
                }

                return m_inputGestureCollection;
            }
        }

        /// <summary>
        /// Gets a value whether the command is allowed to be visible or not.
        /// </summary>
        public virtual bool IsVisible => true;

        #endregion

        #region Properties Protected

        protected IWorkspace Workspace { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Basic constructor of a <see cref="CommandInfo"/>.
        /// </summary>
        /// <param name="workspace">The workspace where the command is to be used.</param>
        protected CommandInfo(IWorkspace workspace)
        {
            // A null workspace fails at construction, so Workspace is never null in any instance.
            if (workspace == null)
            {
                throw new ArgumentNullException();
            }

            Workspace = workspace;
        }

        #endregion

        #region Methods Public

        /// <summary>
        /// Determines if a command is allowed to be applied to a specific input.
        /// </summary>
        /// <param name="args">Contains data sent by the <see cref="InputEvent"/>.</param>
        /// <returns>True if input is matching a gesture; false otherwise.</returns>
        public virtual bool IsInputSupported(InputEventArgs args)
        {
            // Reads the field, not the property, so a command whose gestures were never accessed
            // has no collection and returns false without one being created.
            if (m_inputGestureCollection != null)
            {
                foreach (var inputGesture in m_inputGestureCollection)
                {
                    // The target argument is null, so a match rests on the event data alone.
                    if (inputGesture.Matches(null, args))
                    {
                        // InputGesture can only manage KeyDown events. As a workaround,
                        // we force the command to fully match itself if gesture doesn't
                        // know how to manage a KeyUp... this way we avoid the invalidation
                        // of repeated keys
                        if (inputGesture is KeyGesture && args is KeyEventArgs eArgs)
                        {
                            // A key-up that matches a KeyGesture is passed over and the loop moves
                            // to the next gesture; with a single Ctrl+S gesture, its key-down
                            // returns true and its key-up returns false.
                            if (!eArgs.IsDown)
                                continue;
                        }

                        return true;
                    }
                }
            }

            // Reached when there is no collection, it is empty, or nothing matched on key-down.
            return false;
        }

        /// <summary>
        /// Determines if a command support a specific input gesture type.
        /// </summary>
        /// <param name="gestureType">The input gesture</param>
        /// <returns>True is the command supports the input gesture type; false otherwise.</returns>
        public abstract bool IsInputGestureTypeSupported(CommandGesturesType gestureType);

        #endregion

        #region Methods Protected

        /// <summary>
        /// Notifies that the input gestures collection as been modified.
        /// </summary>
        protected virtual void OnInputGesturesModified()
        {
            // Nothing happens if no handler was ever added; the sender is this command and the
            // event carries no data.
            m_wkeInputGesturesModified?.InvokeSafe(this, EventArgs.Empty);
        }

        #endregion

        #region Event handler

        private void OnInputGestureCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every change notification, whether add, remove or reset, raises one
            // InputGesturesModified, and the kind of change is not passed on.
            OnInputGesturesModified();
        }

        #endregion
    }
}
