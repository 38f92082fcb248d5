using System;
using Lantedor.QualaZo.Common.Diagnostics;
using System.Windows;

// ReSharper disable once CheckNamespace
namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A message for the log entries.
    /// </summary>
    public sealed class Message : DependencyObject
    {
        #region Properties

        /// <summary>
        /// The category for the message.
        /// </summary>
        public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register("Category", typeof(string), typeof(Message));

        /// <summary>
        /// The long message of the log message.
        /// </summary>
        public static readonly DependencyProperty LongMessageProperty = DependencyProperty.Register("LongMessage", typeof(string), typeof(Message));

        /// <summary>
        /// The message type of the log message.
        /// </summary>
        public static readonly DependencyProperty MessageTypeProperty = DependencyProperty.Register("MessageType", typeof(MessageType), typeof(Message));

        /// <summary>
        /// The Short message of the log entry.
        /// </summary>
        public static readonly DependencyProperty ShortMessageProperty = DependencyProperty.Register("ShortMessage", typeof(string), typeof(Message));

        /// <summary>
        /// The message source.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(Message));

        /// <summary>
        /// The Timestamp at which the log entry was created.
        /// </summary>
        public static readonly DependencyProperty TimestampProperty = DependencyProperty.Register("Timestamp", typeof(DateTime), typeof(Message));

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the log entry category.
        /// </summary>
        public string Category
        {
            get { return (string)GetValue(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        /// <summary>
        /// Gets or sets the unique identifier of this message.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        ///  Gets or sets the full message of the log entry.
        /// </summary>
        public string LongMessage
        {
            get { return (string)GetValue(LongMessageProperty); }
            set { SetValue(LongMessageProperty, value); }
        }

        /// <summary>
        ///  Gets or sets the diagnostic type of the log entry.
        /// </summary>
        public MessageType MessageType
        {
            get { return (MessageType)GetValue(MessageTypeProperty); }
            set { SetValue(MessageTypeProperty, value); }
        }

        /// <summary>
        ///  Gets or sets the short version of the message of the log entry
        /// </summary>
        public string ShortMessage
        {
            get { return (string)GetValue(ShortMessageProperty); }
            set { SetValue(ShortMessageProperty, value); }
        }

        /// <summary>
        ///  Gets or sets the log entry source.
        /// </summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        ///  Gets or sets the timestamp at which the log entry was
        ///  created.
        /// </summary>
        public DateTime Timestamp
        {
            get { return (DateTime)GetValue(TimestampProperty); }
            set { SetValue(TimestampProperty, value); }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the Message class.
        /// </summary>
        /// <param name="messageType">Tyre of the issue associated with a log message.</param>
        /// <param name="category">Task association of the log entry.</param>
        /// <param name="shortMessage">Shortened message.</param>
        /// <param name="longMessage">Message with complete details.</param>
        /// <param name="source">Log entry origin.</param>
        /// <param name="timestamp">Timestamp when initially logged.</param>
        public Message(MessageType messageType, string category, string shortMessage, string longMessage, string source, DateTime timestamp)
        {
            // Values are stored as given, with no trimming or null handling, unlike Diagnostic.
            this.MessageType = messageType;
            this.Category = category;
            this.ShortMessage = shortMessage;
            this.LongMessage = longMessage;
            this.Source = source;
            this.Timestamp = timestamp;
            this.Id = Guid.NewGuid();
        }
    }
}
