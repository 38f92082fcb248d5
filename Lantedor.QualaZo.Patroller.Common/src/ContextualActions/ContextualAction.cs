/*
 * Defines the base for actions offered on screen or map elements. Each action carries a display
 * name plus a read-only icon and shape, all stored as WPF dependency properties, while subclasses
 * supply its identifier, supported context kinds and Execute logic. A host hands the action a
 * workspace through Initialize, then asks BuildMenuItem for a menu entry that shows the name and
 * icon and runs Execute with the captured context when clicked. Clone builds a fresh instance of
 * the runtime type through its non-public parameterless constructor and copies the workspace, icon
 * and name into it; subclasses extend CloneCore to copy their own state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Geometry;
using Lantedor.Workspace;

namespace Lantedor.QualaZo.Patroller.Common.ContextualActions
{
    /// <summary>
    /// Contextual action, similar to a <see cref="System.Windows.Input.RoutedUICommand"/>
    /// </summary>
    public abstract class ContextualAction : DependencyObject, IContextualAction, ICloneable
    {
        #region Fields

        /// <summary>
        /// <see cref="ICommand"/> for triggering the command from a button, menu, etc.
        /// </summary>
        public static RoutedCommand ExecuteCommand = new RoutedCommand();

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="Name"/> attached property.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(ContextualAction));

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="Icon"/> attached property.
        /// </summary>
        private static readonly DependencyPropertyKey IconPropertyKey =
            DependencyProperty.RegisterReadOnly("Icon", typeof(ImageSource), typeof(ContextualAction),
                new PropertyMetadata(null));

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="Shape"/> attached property.
        /// </summary>
        private static readonly DependencyPropertyKey ShapePropertyKey =
            DependencyProperty.RegisterReadOnly("Shape", typeof(Shape), typeof(ContextualAction),
                new PropertyMetadata(Shape.None));

        /// <summary>
        /// <see cref="DependencyProperty"/> for <see cref="SplitMenu"/> attached property.
        /// </summary>
        public static readonly DependencyProperty SplitMenuProperty =
            DependencyProperty.Register("SplitMenu", typeof(ContextMenu), typeof(ContextualAction));

        #endregion


        #region Properties Public

        public abstract Guid Id { get; }

        /// <summary>
        /// To what type of type contexts is this action relevant, null for any context type.
        /// </summary>
        public abstract IList<Guid> SupportedContexts { get; }

        /// <summary>
        /// An opaque identifier for organizing contextual action, no significance is placed on the group identifier beyond
        /// comparison with context action grouping identifier.
        /// </summary>
        public Guid Group { get; private set; }

        /// <summary>
        /// Gets the icon (Title screen, etc.).
        /// </summary>
        public ImageSource Icon
        {
            // Reads go through the key's public DependencyProperty, but writes need the private
            // key, so only this class and its subclasses can set the icon, which stays null until
            // they do.
            get { return (ImageSource)GetValue(IconPropertyKey.DependencyProperty); }
            protected set { SetValue(IconPropertyKey, value); }
        }

        /// <summary>
        /// Gets the shape of the command (the graphical part without the text).
        /// </summary>
        public Shape Shape
        {
            // Same read-only pattern as Icon; the shape is Shape.None until a subclass sets it.
            get { return (Shape)GetValue(ShapePropertyKey.DependencyProperty); }
            protected set { SetValue(ShapePropertyKey, value); }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Name
        {
            // Unlike Icon and Shape, Name is a read-write dependency property, so any caller can
            // set or bind it.
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Gets the priority used to order action in view surface when needed.
        /// <remarks> Less than zero has higher priority screening &amp; greater than zero lower priority. </remarks>
        /// </summary>
        public int Priority { get; private set; }

        /// <summary>
        /// Gets the additional actions on a split button that executes current action.
        /// </summary>
        public ContextMenu SplitMenu
        {
            get { return (ContextMenu)GetValue(SplitMenuProperty); }
            set { SetValue(SplitMenuProperty, value); }
        }

        #endregion

        #region Properties Protected

        /// <summary>
        /// Null until Initialize runs; a clone receives the source's workspace through CloneCore.
        /// </summary>
        protected IWorkspace Workspace { get; private set; }

        #endregion

        #region Constructors

        protected ContextualAction()
        {
            // int.MaxValue places the action last under the ordering described for Priority, and
            // since the setter is private every instance keeps this value.
            Priority = int.MaxValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Overrides should call the base so Workspace gets stored; CloneCore calls this on each
        /// clone, so any override runs again for every copy.
        /// </summary>
        public virtual void Initialize(IWorkspace workspace)
        {
            Workspace = workspace;
        }

        public virtual MenuItem BuildMenuItem(IContextualActionContext context)
        {
            // Hands this action to the static overload, which any IContextualAction implementation
            // can use to get the same kind of menu entry.
            return BuildMenuItem(this, context);
        }

        public static MenuItem BuildMenuItem(IContextualAction action, IContextualActionContext context)
        {
            return new ContextualActionMenuItem(action, context);
        }

        #endregion


        #region Virtual Methods

        public abstract bool Execute(IContextualActionContext context);

        public virtual bool CanExecute(IContextualActionContext context)
        {
            return true;
        }

        #endregion

        #region Private Classes

        /// <summary>
        /// Menu item for context action which uses action name and icon for its display
        /// </summary>
        private class ContextualActionMenuItem : MenuItem
        {
            #region Fields

            /// <summary>
            /// Action and context are captured once, so a menu item is tied to the single context
            /// it was built for.
            /// </summary>
            private readonly IContextualAction m_action;
            private readonly IContextualActionContext m_context;

            #endregion

            #region Constructors

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="action">Action from which to build menu item</param>
            /// <param name="context">Context in which contextual action is to be executed.</param>
            public ContextualActionMenuItem(IContextualAction action, IContextualActionContext context)
            {
                // We need the typeof(MenuItem), not 'typeof(this.GetType())', as we don't
                // want to end up in endless recursion.
                Style = System.Windows.Application.Current.Resources[typeof(MenuItem)] as Style;

                m_action = action;
                m_context = context;

                // Name and icon are read only here, so later changes on the action do not update
                // an item already built.
                Header = action.Name;

                var icon = action.Icon;

                // Without an icon the item keeps just its header, and the scaling mode below is
                // never set.
                if (icon == null)
                    return;

                // Uniform stretch in both directions scales the icon up or down to fit a 16 by 16
                // box while keeping its aspect ratio; for example a 32 by 24 image is shown at 16
                // by 12.
                var image = new Image {
                    Source = icon,
                    Stretch = Stretch.Uniform,
                    StretchDirection = StretchDirection.Both,
                    MaxHeight = 16,
                    MaxWidth = 16
                };

                // High-quality bitmap scaling is set on the menu item itself, which is the element
                // that hosts the resized image.
                RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);

                Icon = image;
            }

            #endregion

            #region Overrides

            protected override void OnClick()
            {
                // The base click runs first, raising Click and any bound command, and only then
                // does the action execute; the bool it returns is discarded.
                base.OnClick();

                m_action.Execute(m_context);
            }

            #endregion
        }
        #endregion

        #region ICloneable Members

        public IContextualAction Clone()
        {
            // A null from CreateInstanceCore, or an instance that is not a ContextualAction, skips
            // CloneCore and makes Clone return null.
            var clone = CreateInstanceCore() as ContextualAction;
            if(clone != null)
            {
                CloneCore(clone);
            }

            return clone;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Copies only the workspace, through Initialize so overrides run, plus icon and name;
        /// Shape and SplitMenu stay at their defaults unless an override copies them, and overrides
        /// should call this base.
        /// </summary>
        protected virtual void CloneCore(IContextualAction clone)
        {
            var contextualAction = clone as ContextualAction;
            if (contextualAction != null)
            {
                clone.Initialize(Workspace);
                contextualAction.Icon = Icon;
                contextualAction.Name = Name;
            }
        }

        #region Virtual Methods

        protected virtual IContextualAction CreateInstanceCore()
        {
            var type = GetType();
            IContextualAction clone = null;
            try
            {
                // Passing true lets the non-public parameterless constructor, such as the
                // protected one here, be used; any failure, such as a type lacking a parameterless
                // constructor, is swallowed and yields null.
                clone = Activator.CreateInstance(type, true) as IContextualAction;
            }
            catch { }
            return clone;
        }

        #endregion

        #endregion
    }
}
