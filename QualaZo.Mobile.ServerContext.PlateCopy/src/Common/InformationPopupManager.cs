/*
 * Shows one timed information popup at a time on a private STA dispatcher thread, so callers on
 * any thread can show, update and close it. The constructor starts that thread and hands its
 * dispatcher to FlowDocumentBuilder. After that, every popup change is queued onto the thread.
 * m_waitPopup holds the single current popup. m_popupClosed lets ClosePopup wait until the user
 * closes the popup or a read time derived from the message length runs out. Dispose closes the
 * popup and then shuts the thread down.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;
using QualaZo.Mobile.ServerContext.Common.UI.Controls;

namespace QualaZo.Mobile.ServerContext.Common
{
    public class InformationPopupManager : IDisposable
    {

        /// <summary>
        /// Label for the OK button, shared by the popups of all instances.
        /// </summary>
        public static string OkText { get; set; }

        /// <summary>
        /// Read time is 55 ms per character, clamped between 3000 and 15000 ms. So 100 characters
        /// give 5500 ms, 20 give 3000 ms and 400 give 15000 ms.
        /// </summary>
        public const int MaxReadTime = 15000;
        public const int MinReadTime = 3000;
        public const int ReadTimePerCharacter = 55;

        private Dispatcher m_dispatcher;
        private Thread m_dispatcherThread;

        /// <summary>
        /// Set when the current popup closes, or at once when a final message finds no popup.
        /// ClosePopup resets it before showing a final message.
        /// </summary>
        private ManualResetEventSlim m_popupClosed = new ManualResetEventSlim(false);

        private bool m_isDisposed;

        private InformationPopup m_waitPopup;

        public InformationPopupManager()
        {
            StartDispatcherThread();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed)
                return;

            if (disposing)
            {
                // The close is queued before the shutdown request, so it runs before the thread
                // stops.
                ClosePopup();
                EndDispatcherThread();

                // The event is released only after the thread has stopped, so no Closed handler
                // can still use it.
                if (Thread.CurrentThread != m_dispatcherThread)
                    m_dispatcherThread.Join();

                if (m_popupClosed != null)
                {
                    m_popupClosed.Dispose();
                    m_popupClosed = null;
                }
            }

            m_isDisposed = true;
        }

        ~InformationPopupManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only the current popup clears m_waitPopup and releases a waiting ClosePopup. A closed
        /// older popup just unsubscribes.
        /// </summary>
        private void OnPopupClosed(object sender, EventArgs e)
        {
            var popup = sender as Popup;

            if (popup != null)
                popup.Closed -= OnPopupClosed;

            if (popup == m_waitPopup)
            {
                m_waitPopup = null;
                m_popupClosed.Set();
            }
        }

        public void ClosePopup()
        {
            // With no message nothing is shown, and the popup is closed without waiting.
            ClosePopup((FlowDocument)null, 0, false);
        }

        public void ClosePopup(FlowDocument message, bool requiresUserAck = false)
        {
            // Read time counts the plain-text characters of the whole document.
            var range = new TextRange(message.ContentStart, message.ContentEnd);
            var length = range.Text.Length;
            var readtime = Clamp(length * ReadTimePerCharacter, MinReadTime, MaxReadTime);
            ClosePopup(message, readtime, requiresUserAck);
        }

        public void ClosePopup(string message, bool requiresUserAck = false)
        {
            ClosePopup(FlowDocumentBuilder.Build(message), requiresUserAck);
        }

        public void ShowInfoPopup(string message, bool userCanClose)
        {
            // Any open popup is closed before the new one is created, so only one exists at a
            // time.
            if (m_waitPopup != null)
            {
                ClosePopup();
            }

            m_dispatcher.BeginInvoke(new Action(() =>
            {
                // The popup is centred within the full primary screen area.
                Rect popupPositionRect = new Rect(0, 0, SystemParameters.FullPrimaryScreenWidth, SystemParameters.FullPrimaryScreenHeight);

                m_waitPopup = new InformationPopup
                {
                    PlacementRectangle = popupPositionRect,
                    Placement = PlacementMode.Center,
                    IsOpen = true,
                    UserCanClose = userCanClose,
                    OkText = OkText,
                };

                // This runs on the dispatcher thread, so ToFlowDocument builds the document
                // directly without marshalling.
                m_waitPopup.Message.ReplaceContent(message.ToFlowDocument());
                m_waitPopup.Closed += OnPopupClosed;
            }));
        }

        public void UpdateMessage(FlowDocument newMessage, bool userCanClose)
        {
            // The first check avoids queueing work when there is no popup. The second check, on
            // the dispatcher thread, covers a popup that closed in between.
            if (m_waitPopup != null)
            {
                m_dispatcher.BeginInvokeIfNeeded(() =>
                {
                    if (m_waitPopup != null)
                    {
                        m_waitPopup.UserCanClose = userCanClose;
                        m_waitPopup.Message.ReplaceContent(newMessage);
                    }
                });
            }
        }

        public void UpdateMessage(string newMessage, bool userCanClose)
        {
            UpdateMessage(FlowDocumentBuilder.Build(newMessage), userCanClose);
        }

        private int Clamp(int value, int min, int max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        /// <summary>
        /// Shows the final message and, unless acknowledgement is required, waits up to readtime
        /// before closing the popup. With requiresUserAck, OkVisible is turned on, UserCanClose is
        /// turned off, and the popup is left open.
        /// </summary>
        private void ClosePopup(FlowDocument message, int readtime, bool requiresUserAck)
        {
            if (message != null)
            {
                m_popupClosed.Reset();

                m_dispatcher.BeginInvoke(new Action(() =>
                {
                    if (m_waitPopup != null)
                    {
                        m_waitPopup.Message.ReplaceContent(message);
                        m_waitPopup.UserCanClose = !requiresUserAck;
                        m_waitPopup.OkVisible = requiresUserAck;
                        m_waitPopup.IsAnimationVisible = false;
                    }
                    else
                    {
                        // There is no popup to update, so the event is set and the wait below
                        // returns at once.
                        m_popupClosed.Set();
                    }
                }));

                // This blocks the calling thread, but the wait ends early if the popup closes
                // first.
                if (!requiresUserAck)
                    m_popupClosed.Wait(readtime);
            }

            if (!requiresUserAck)
            {
                m_dispatcher.BeginInvoke(new Action(() =>
                {
                    if (m_waitPopup != null)
                    {
                        m_waitPopup.IsOpen = false;
                        m_waitPopup = null;
                    }
                }));
            }
        }

        private void EndDispatcherThread()
        {
            // Shutdown is queued at Background priority, so popup work already queued at normal
            // priority runs first.
            m_dispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
        }

        private void StartDispatcherThread()
        {
            var reset = new ManualResetEventSlim(false);

            m_dispatcherThread = new Thread(() =>
            {
                // The dispatcher is captured inside the new thread, because
                // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread.
                m_dispatcher = Dispatcher.CurrentDispatcher;
                reset.Set();
                Dispatcher.Run();
            });

            // WPF UI requires an STA thread. As a background thread it does not keep the process
            // alive.
            m_dispatcherThread.SetApartmentState(ApartmentState.STA);
            m_dispatcherThread.IsBackground = true;
            m_dispatcherThread.Start();

            // Blocks until m_dispatcher is set, so the constructor never returns while it is still
            // null.
            reset.Wait();

            FlowDocumentBuilder.Dispatcher = m_dispatcher;
        }
    }
}
