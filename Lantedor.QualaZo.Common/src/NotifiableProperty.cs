using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Interfaces;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Implements <see cref="INotifiableProperty{T}"/> to provide notification on property changed.
    /// </summary>
    /// <typeparam name="T">The type of the managed variable.</typeparam>
    public class NotifiableProperty<T> : INotifiableProperty<T>
    {
        private T m_value;

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        public T Value
        {
            get => m_value;
            set
            {
                // Uses the type's default equality, so setting an equal value raises no event; for
                // reference types without overridden Equals, only a different instance counts as a
                // change.
                if (!EqualityComparer<T>.Default.Equals(m_value, value))
                {
                    m_value = value;
                    // Raised after the field is updated, so handlers reading Value see the new
                    // value; a handler exception propagates to the setter's caller after the
                    // store.
                    Changed?.Invoke(m_value);
                }
            }
        }

        /// <summary>
        /// Event triggered when the property value changes.
        /// </summary>
        public event Action<T> Changed;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifiableProperty{T}"/> class with the default value of <typeparamref name="T"/>.
        /// </summary>
        public NotifiableProperty()
        {
            // No subscriber can exist yet inside the constructor, so this never raises Changed.
            Value = default;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifiableProperty{T}"/> class with the specified initial value.
        /// </summary>
        /// <param name="value">The initial value of the property.</param>
        public NotifiableProperty(T value)
        {
            // Goes through the setter, but no event fires since nothing is subscribed during
            // construction.
            Value = value;
        }
    }
}
