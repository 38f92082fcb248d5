/*
 * Owns a dedicated STA thread running its own WPF dispatcher, on which it creates, updates and
 * closes a single InformationPopup held in m_waitPopup. Show calls post popup creation to that
 * dispatcher and return at once. The public ClosePopup overloads post a final message, then block
 * the calling thread before posting the close: for a read time derived from message length, or
 * until the user closes the popup. The m_popupClosed event links the two threads. It is reset
 * before a final message is shown, and set when the popup closes or turns out to be absent. A
 * one-shot timer, armed by StartTimeout, runs the same closing path with a fixed message.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// Manager for PayByPlate popups.
    /// <para>Only one popup can be shown at a time.</para>
    /// </summary>
    public class InformationPopupManager : IDisposable
    {
        /// <summary>
        /// Time (in milliseconds) for which the longest message can be read.
        /// </summary>
        public const int MaxReadTime = 15 * 1000;

        /// <summary>
        /// Time (in milliseconds) for which the shortest message can be read.
        /// </summary>
        public const int MinReadTime = 3 * 1000;

        /// <summary>
        /// Time (in milliseconds) required to read a single character.
        /// </summary>
        public const int ReadTimePerCharacter = 55;

        /// <summary>
        /// Dispatcher of the popup thread, assigned on that thread; it is non-null once the
        /// constructor returns because StartDispatcherThread waits for it.
        /// </summary>
        private Dispatcher m_dispatcher;
        private Thread m_dispatcherThread;
        private bool m_isDisposed;
        /// <summary>
        /// Set when the tracked popup closes or when a final message finds no popup; the blocking
        /// ClosePopup path waits on it, so a user close ends the read time early.
        /// </summary>
        private ManualResetEventSlim m_popupClosed = new ManualResetEventSlim(false);
        /// <summary>
        /// One-shot timer, created disarmed because no due time is given; StartTimeout arms it.
        /// </summary>
        private Timer m_popupTimeout;
        /// <summary>
        /// The single popup on screen, or null; it is created, changed and cleared inside
        /// dispatcher callbacks, while the public methods also test it from the calling thread.
        /// </summary>
        private InformationPopup m_waitPopup;

        /// <summary>
        /// Gets the dispatcher on which the popups are shown.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return m_dispatcher; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationPopupManager"/> class.
        /// </summary>
        public InformationPopupManager()
        {
            // The callback goes through the length-based ClosePopup, so it blocks its thread-pool
            // thread for that message's read time before the close is posted.
            m_popupTimeout = new Timer((_) => ClosePopup(Language.STE_MESSAGE_PERMIT_NOT_DOWNLOADED));
            StartDispatcherThread();
        }

        /// <summary>
        /// Releases all resources used by this <see cref="InformationPopupManager"/> class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources used by this <see cref="InformationPopupManager"/> class.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed)
                return;

            if (disposing)
            {
                //Managed
                ClosePopup();
                // The shutdown is queued at Background priority, below the Normal priority of the
                // close just posted by ClosePopup(), so the popup is closed before the dispatcher
                // stops.
                EndDispatcherThread();
                // Waits for the queued close and the shutdown to run before the fields they use
                // are released.
                if (!m_dispatcher.CheckAccess())
                    m_dispatcherThread.Join();

                if (m_popupClosed != null)
                {
                    m_popupClosed.Dispose();
                    m_popupClosed = null;
                }

                if (m_popupTimeout != null)
                {
                    // Disarmed before disposal so no further timeout is scheduled.
                    m_popupTimeout.Change(Timeout.Infinite, Timeout.Infinite);
                    m_popupTimeout.Dispose();
                    m_popupTimeout = null;
                }
            }

            // On the finalizer path nothing is released; only the flag is set.
            m_isDisposed = true;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="InformationPopupManager"/> class.
        /// </summary>
        ~InformationPopupManager() { Dispose(false); }

        /// <summary>
        /// Handles the closing of a popup.
        /// </summary>
        private void OnPopupClosed(object sender, EventArgs e)
        {
            m_popupTimeout.Cancel();

            var popup = sender as Popup;
            if (popup != null)
                popup.Closed -= OnPopupClosed;

            // Only the tracked popup clears state and wakes a waiting ClosePopup; a popup that has
            // already been replaced just has its handler detached.
            if (popup == m_waitPopup)
            {
                m_waitPopup = null;
                m_popupClosed.Set();
            }
        }

        /// <summary>
        /// Closes the flyout immediately.
        /// </summary>
        public void ClosePopup() => ClosePopup((FlowDocument)null, 0, false, false);

        /// <summary>
        /// Closes the flyout after a period based on the text length.
        /// </summary>
        /// <param name="message">The message to show before closing.</param>
        /// <param name="requiresUserAck">Whether the message requires user acknowledgement before closing.</param>
        /// <param name="isError">Whether the message is an error.</param>
        public void ClosePopup(FlowDocument message, bool requiresUserAck = false, bool isError = false)
        {
            // Counts the plain text of the whole document, across all of its blocks.
            int msgLength = new TextRange(message.ContentStart, message.ContentEnd).Text.Length;
            // At 55 ms per character, a 100-character message reads for 5500 ms. With 54
            // characters or fewer the product is at most 2970 and is raised to 3000; with 273 or
            // more it is at least 15015 and is cut to 15000.
            int readtime = Clamp(msgLength * ReadTimePerCharacter, MinReadTime, MaxReadTime);

            ClosePopup(message, readtime, requiresUserAck, isError);
        }

        /// <summary>
        /// Closes the flyout after a period based on the text length.
        /// </summary>
        /// <param name="message">The message to show before closing.</param>
        /// <param name="requiresUserAck">Whether the message requires user acknowledgement before closing.</param>
        /// <param name="isError">Whether the message is an error.</param>
        public void ClosePopup(string message, bool requiresUserAck = false, bool isError = false)
        {
            ClosePopup(FlowDocumentBuilder.Build(message), requiresUserAck, isError);
        }

        /// <summary>
        /// Shows a simple information flyout.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="userCanClose">if set to <c>true</c> the user can close the message, otherwise false.</param>
        public void ShowInfoPopup(string message, bool userCanClose)
        {
            // Close any message info
            if (m_waitPopup != null)
                ClosePopup();

            // Creation is posted, not awaited, so m_waitPopup stays null until the dispatcher runs
            // this action. Any close posted just above is queued first at the same priority, so it
            // runs before the new popup is made.
            m_dispatcher.BeginInvoke(new Action(() =>
            {
                // A rectangle the size of the primary screen's full-screen client area, combined
                // with Center placement, puts the popup in the middle of the screen.
                var size = new Rect(0, 0, SystemParameters.FullPrimaryScreenWidth, SystemParameters.FullPrimaryScreenHeight);
                m_waitPopup = new InformationPopup
                {
                    PlacementRectangle = size,
                    Placement = PlacementMode.Center,
                    IsOpen = true,
                    UserCanClose = userCanClose,
                    IsError = false
                };
                FlowDocumentBuilder.ReplaceContent(m_waitPopup.Message, FlowDocumentBuilder.ToFlowDocument(message, false));
                // Lets a user close of this popup clear m_waitPopup and release a waiting
                // ClosePopup.
                m_waitPopup.Closed += OnPopupClosed;
            }));
        }

        /// <summary>
        /// Shows a service not connected message and closes it after a delay.
        /// </summary>
        /// <param name="details">Additional message displayed only to the user.</param>
        public void ShowServiceNotConnectedMessage(string details)
        {
            m_popupClosed.Reset();

            // An empty, user-closable popup is queued first. The ClosePopup below then queues the
            // real text into it, so the dispatcher handles creation before the update.
            ShowInfoPopup("", true);
            var message = $@"{Language.STE_MESSAGE_SERVICE_NOT_CONNECTED} {Language.STE_MESSAGE_CANNOT_COMMUNICATE}";
            // Two line breaks leave an empty line between the standard text and the details.
            if (!string.IsNullOrEmpty(details))
                message += Environment.NewLine + Environment.NewLine + details;

            // Blocks the caller for the read time of the combined text, between 3 s and 15 s,
            // unless the user closes the popup first.
            ClosePopup(message);
        }

        /// <summary>
        /// Shows a simple information flyout if message wait notification is enabled in the settings.
        /// </summary>
        /// <param name="message">The message to display.</param>
        public void ShowWaitPopup(string message)
        {
            ShowWaitPopup(message, false);
        }

        /// <summary>
        /// Shows a simple information flyout if message wait notification is enabled in the settings.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="userCanClose">if set to <c>true</c> the user can close the message, otherwise false.</param>
        public void ShowWaitPopup(string message, bool userCanClose)
        {
            // When the setting is off no popup exists, so a later closing call finds m_waitPopup
            // null, sets m_popupClosed and does not wait.
            if (!PayByPlateSettings.ShowWaitMessage)
                return; // Do not show "Please wait..." message

            ShowInfoPopup(message, userCanClose);
        }

        /// <summary>
        /// Starts a timeout timer on the popup. Used by service not connected message.
        /// </summary>
        /// <param name="timeout">The time to wait before the popup closes.</param>
        public void StartTimeout(TimeSpan timeout)
        {
            // A period of -1 ms makes the timer fire only once; the new due time replaces any
            // earlier one.
            m_popupTimeout.Change(timeout, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Updates the message shown in the current popup.
        /// </summary>
        /// <param name="newMessage">The new message.</param>
        /// <param name="userCanClose">if set to <c>true</c> the user can close the message, otherwise false.</param>
        public void UpdateMessage(FlowDocument newMessage, bool userCanClose)
        {
            // The outer check skips the dispatcher call when there is no popup. The inner one is
            // needed because the popup can close before the queued action runs.
            if (m_waitPopup != null)
            {
                m_dispatcher.BeginInvokeIfNeeded(new Action(() =>
                {
                    if (m_waitPopup != null)
                    {
                        m_waitPopup.UserCanClose = userCanClose;
                        FlowDocumentBuilder.ReplaceContent(m_waitPopup.Message, newMessage);
                    }
                }));
            }
        }

        /// <summary>
        /// Updates the message shown in the current popup.
        /// </summary>
        /// <param name="newMessage">The new message.</param>
        /// <param name="userCanClose">if set to <c>true</c> the user can close the message, otherwise false.</param>
        public void UpdateMessage(string newMessage, bool userCanClose)
        {
            UpdateMessage(FlowDocumentBuilder.Build(newMessage), userCanClose);
        }

        /// <summary>
        /// Clamps a numeric value between a minimum and maximum.
        /// </summary>
        private int Clamp(int value, int min, int max)
        {
            if (value < min)
                return min;

            if (value > max)
                return max;

            return value;
        }

        /// <summary>
        /// Closes the flyout after a period.
        /// </summary>
        /// <param name="message">The message to show before closing.</param>
        /// <param name="readtime">The time in milliseconds to display the message before closing.</param>
        /// <param name="requiresUserAck">Whether the message requires user acknowledgement before closing.</param>
        /// <param name="isError">Whether the message is an error.</param>
        private void ClosePopup(FlowDocument message, int readtime, bool requiresUserAck, bool isError)
        {
            m_popupTimeout.Cancel();

            if (message != null)
            {
                // Reset before posting, so only a close after this point, or the no-popup branch
                // below, can release the wait.
                m_popupClosed.Reset();
                m_dispatcher.BeginInvoke(new Action(() =>
                {
                    if (m_waitPopup != null)
                    {
                        FlowDocumentBuilder.ReplaceContent(m_waitPopup.Message, message);
                        // When acknowledgement is required, the user-close option is turned off
                        // and the OK button is shown instead.
                        m_waitPopup.UserCanClose = !requiresUserAck;
                        m_waitPopup.OkVisible = requiresUserAck;
                        m_waitPopup.IsAnimationVisible = false;
                        m_waitPopup.IsError = isError;
                    }
                    else
                    {
                        // There is no popup to show the text in, so the waiting caller is released
                        // at once instead of sitting out the read time.
                        m_popupClosed.Set();
                    }
                }));

                // The calling thread blocks here, not the dispatcher. With acknowledgement
                // required there is neither a wait nor a close, and the popup is left for the
                // user.
                if (!requiresUserAck)
                    m_popupClosed.Wait(readtime);
            }

            // For ClosePopup() the message is null, so readtime is unused and the close is queued
            // at once.
            if (!requiresUserAck)
            {
                m_dispatcher.BeginInvoke(new Action(() =>
                {
                    // Re-checked because a user close during the wait may already have cleared the
                    // popup.
                    if (m_waitPopup != null)
                    {
                        m_waitPopup.IsOpen = false;
                        m_waitPopup = null;
                    }
                }));
            }
        }

        /// <summary>
        /// Ends dispatcher thread.
        /// </summary>
        private void EndDispatcherThread()
        {
            m_dispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
        }

        /// <summary>
        /// Starts dispatcher thread.
        /// </summary>
        private void StartDispatcherThread()
        {
            ManualResetEventSlim reset = new ManualResetEventSlim();

            // The new thread creates its own dispatcher by reading CurrentDispatcher, publishes
            // it, signals, and then runs the message loop until shutdown.
            m_dispatcherThread = new Thread(() =>
            {
                m_dispatcher = Dispatcher.CurrentDispatcher;
                reset.Set();
                Dispatcher.Run();
            });

            // WPF elements such as popups must be created on an STA thread.
            m_dispatcherThread.SetApartmentState(ApartmentState.STA);
            // As a background thread it does not keep the process alive if Dispose is never
            // called.
            m_dispatcherThread.IsBackground = true;
            m_dispatcherThread.Start();

            // Blocks the constructor until m_dispatcher is assigned.
            reset.Wait();
        }
    }
}
