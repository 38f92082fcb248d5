using System;

using Lantedor.QualaZo.Common.Infrastructure.Constants;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;

namespace Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication
{
    /// <summary>
    /// Diagnostic class for diagnostic information.
    /// </summary>
    [Serializable]
    public sealed class Diagnostic : IEquatable<Diagnostic>
    {
        #region Properties

        /// <summary>
        /// Event category.
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        public DiagnosticState State { get; }

        /// <summary>
        /// Event time stamp.
        /// </summary>
        public DateTime TimeStamp { get; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Diagnostic"/> class.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="state">The state.</param>
        /// <param name="message">The message.</param>
        public Diagnostic(string category, DiagnosticState state, string message)
        {
            // The time stamp is local time, while DateTimeProvider returns UTC, so the two must
            // not be compared directly.
            TimeStamp = DateTime.Now;

            // Category and message are normalized once here, so equality and hashing see the
            // stored form rather than the caller's raw strings.
            Category = StringExtension.Normalize(category);
            State = state;
            Message = StringExtension.Normalize(message);
        }

        #endregion Constructor

        #region Public functions
        /// <summary>
        /// A diagnostic is considered equal when it has the same <see cref="State"/>, the same <see cref="Category"/>, the same <see cref="Message"/> and the same <see cref="TimeStamp"/>.
        /// </summary>
        /// <param name="other">Diagnostics to compare with.</param>
        /// <returns>Returns <see langword="true"/> if the 2 diagnostics are the same. </returns>
        /// <seealso cref="IsSimilar(Diagnostic)"/>
        public bool Equals(Diagnostic other)
        {
            // IsSimilar handles null, so Equals(null) is false; the time stamp is what separates
            // two otherwise identical diagnostics.
            return IsSimilar(other) && TimeStamp == other.TimeStamp;
        }

        /// <summary>
        /// <see cref="Equals(Diagnostic)"/>
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null or non-Diagnostic argument becomes null through the cast and is rejected by
            // IsSimilar.
            return (this == obj) || Equals(obj as Diagnostic);
        }

        /// <summary>
        /// <see cref="Equals(Diagnostic)"/>
        /// </summary>
        public override int GetHashCode()
        {
            // use prime number to decrease collision

            // FNV offset basis and prime
            var hash = unchecked((int)2166136261);

            // Multiplying by the FNV prime overflows int by design, so this block must stay
            // unchecked or hashing throws in checked builds.
            unchecked
            {
                // Every field compared by Equals is mixed in, so equal diagnostics always produce
                // equal hashes.
                hash = (
                    (hash * 16777619) ^ State.GetHashCode()
                    );

                hash = (
                    (hash * 16777619) ^ TimeStamp.GetHashCode()
                    );

                // This throws if Normalize can return null, because GetHashCode is called on the
                // string directly.
                hash = (
                    (hash * 16777619) ^ Category.GetHashCode()
                    );

                hash = (
                    (hash * 16777619) ^ Message.GetHashCode()
                    );
            }

            return hash;
        }

        /// <summary>
        /// Checks similarity to exclude timestamp from equality comparison
        /// </summary>
        /// <param name="other">Other diagnostic to compare with.</param>
        /// <returns>Returns <see langword="true"/> if the <paramref name="other"/> diagnostic is the same as this diagnostic.</returns>
        public bool IsSimilar(Diagnostic other)
        {
            // Ordinal comparison keeps equality culture-independent and consistent with
            // string.GetHashCode used in the hash.
            return other != null &&
                   (
                     ReferenceEquals(this, other) ||
                     (State == other.State &&
                      StringComparer.Ordinal.Equals(Category, other.Category) &&
                      StringComparer.Ordinal.Equals(Message, other.Message))
                   );
        }

        public override string ToString()
        {
            // The state is left out when it is None, for example "Camera  -  lost" instead of
            // "Camera  Ok  -  running".
            return Category + ( ( State == DiagnosticState.None )
                                    ? string.Empty
                                    : "  " + State ) + "  -  " + this.Message;
        }

        #endregion Public functions
    }
}
