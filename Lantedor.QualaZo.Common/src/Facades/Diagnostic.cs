using System;
using Lantedor.QualaZo.Common.Infrastructure;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using System.Windows;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Implements an advance diagnostics policy class that contains message logging capabilities.
    /// </summary>
    public sealed class Diagnostic : DependencyObject
    {
        /// <summary>
        /// The message logger category.
        /// </summary>
        public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register("Category", typeof(string), typeof(Diagnostic));

        /// <summary>
        /// Detail message for the log.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(Diagnostic));

        /// <summary>
        /// The diagnostic result type of the log.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(DiagnosticState), typeof(Diagnostic));

        /// <summary>
        /// The timestamp at which the log was created.
        /// </summary>
        public static readonly DependencyProperty TimeStampProperty = DependencyProperty.Register("TimeStamp", typeof(DateTime), typeof(Diagnostic));

        #region Public Properties

        /// <summary>
        /// Gets or sets the message logger category.
        /// </summary>
        public string Category
        {
            get { return (string)GetValue(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        /// <summary>
        /// Gets or sets a detail message for the log.
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the diagnostic result type of the log.
        /// </summary>
        public DiagnosticState State
        {
            get { return (DiagnosticState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the timestamp at which the log was created.
        /// </summary>
        public DateTime TimeStamp
        {
            get { return (DateTime)GetValue(TimeStampProperty); }
            set { SetValue(TimeStampProperty, value); }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the Diagnostic class.
        /// </summary>
        /// <param name="category">Message category.</param>
        /// <param name="state">Message state.</param>
        /// <param name="message">Message to log.</param>
        /// <param name="timeStamp">Message timestamp.</param>
        public Diagnostic(string category, DiagnosticState state, string message, DateTime timeStamp)
        {
            // Category and Message go through Normalize, so they are never null and carry no
            // surrounding whitespace. State and TimeStamp are stored as given.
            TimeStamp = timeStamp;
            Category = Normalize(category);
            State = state;
            Message = Normalize(message);
        }

        /// <see cref="System.Object.ToString()"/>
        public override string ToString()
        {
            // The state appears only when it is not Normal, for example "Camera  Warning  -  text"
            // against "Camera  -  text".
            return string.Format("{0}{1}  -  {2}", Category, State == DiagnosticState.Normal ? string.Empty : "  " + State, Message);
        }

        /// <summary>
        /// Normalizes the message string with respect to Diagnostic requirements.
        /// </summary>
        /// <param name="s">String to normalize.</param>
        private static string Normalize(string s)
        {
            // A null input becomes an empty string, so ToString and any bindings never see a null.
            return s != null ? s.Trim() : string.Empty;
        }
    }
}
