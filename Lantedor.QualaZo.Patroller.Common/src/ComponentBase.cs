using Lantedor.QualaZo.Common.Facades;
using Lantedor.Workspace;
using Lantedor.Workspace.Components;
using System;
using System.Windows;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// Component Workspace Base
    /// </summary>
    public abstract class ComponentBase : DependencyObject, IComponent, IDisposable
    {
        /// <summary>
        /// Name of the component
        /// </summary>
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Type of the component
        /// </summary>
        public abstract Guid Type
        {
            get;
        }

        /// <summary>
        /// Unique guid for this component
        /// </summary>
        public abstract Guid UniqueId
        {
            get;
        }

        /// <summary>
        /// Component is active or Inactive
        /// This property is used by Patroller to indicate to the user which components are not active.
        /// This property is coerced at the Plugin level based on the license or product version (Patroller SE, Patroller Vehicle, etc...)
        /// </summary>
        public bool IsAvailable
        {
            get { return (bool)GetValue(IsAvailableProperty); }
            set { SetValue(IsAvailableProperty, value); }
        }

        /// <summary>
        /// Define if outside the Indexed Namespace, the container can used reflection to "Initialize" the component and "Dispose" it
        /// </summary>
        public virtual bool RequiresCertificate
        {
            get { return true; }
        }

        /// <summary>
        /// Has to be override if component isn't enable for 64 bits
        /// </summary>
        public virtual bool Supports32BitsOnly
        {
            get { return false; }
        }

        /// <summary>
        /// The workspace
        /// </summary>
        public IPatrollerWorkspace Workspace { get; private set; }

        /// <summary>
        /// Initialize the container
        /// </summary>
        public void Initialize(IWorkspace workspace)
        {
            Workspace = (IPatrollerWorkspace)workspace;
            Initialize();
        }

        /// <summary>
        /// Initialize what need to be inside the constructor
        /// </summary>
        protected internal virtual void Initialize()
        {
        }

        public static readonly DependencyProperty IsAvailableProperty =
            DependencyProperty.Register("IsAvailable", typeof(bool), typeof(ComponentBase),
                                        new PropertyMetadata(true, OnPropertyIsAvailableChanged, OnPropertyIsAvailableCoerceValue));

        protected virtual bool OnIsAvailableCoerceValue(bool value)
        {
            return value;
        }

        private static object OnPropertyIsAvailableCoerceValue(DependencyObject d, object baseValue)
        {
            var component = d as ComponentBase;

            if (component != null && baseValue is bool)
            {
                return component.OnIsAvailableCoerceValue((bool)baseValue);
            }

            return baseValue;
        }

        private static void OnPropertyIsAvailableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var component = d as ComponentBase;

            if (component != null)
                component.OnIsAvailableChanged();
        }

        private void OnIsAvailableChanged()
        {
        }

        #region IDisposable Members

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
            }
            catch (BadImageFormatException)
            {
                //BadImageFormatException from calling Dispose(bool)
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }

        ~ComponentBase()
        {
            try
            {
                Dispose(false);
            }
            catch (BadImageFormatException)
            {
                //BadImageFormatException from calling Dispose(bool)
            }
        }

        #endregion IDisposable Members
    }
}
