using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Lantedor.QualaZo.Patroller.Core.Diagnostics;
using Lantedor.QualaZo.Patroller.Core.IO.Ports;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Represents a base class for device submodule.
    /// </summary>
    public abstract class Submodule : ISubmodule
    {
        /// <summary>
        /// A single timer shared by all submodules refreshes every module's operational state every
        /// 10 s.
        /// </summary>
        private static readonly TimeSpan CheckStateTimeout = TimeSpan.FromSeconds(10);
        private static readonly Timer CheckStateTimer = new Timer(OnCheckStateTimerTick, null, Timeout.Infinite, Timeout.Infinite);

        private static readonly AutoResetEvent DataEvent = new AutoResetEvent(false);
        private static readonly Queue<KeyValuePair<Submodule, string>> Queue = new Queue<KeyValuePair<Submodule, string>>();
        private static readonly ManualResetEvent QuitEvent = new ManualResetEvent(false);
        /// <summary>
        /// All live submodules are registered here. The first one to register starts the shared
        /// worker thread and the timer, and the last one to be disposed stops them.
        /// </summary>
        private static readonly List<Submodule> SerialModules = new List<Submodule>();

        private static Thread s_workerThead;

        private readonly SubmoduleType m_submoduleType;

        private string m_buffer = string.Empty;
        private TimeSpan m_expectedDataReceptionPeriod = TimeSpan.FromSeconds(5);
        private bool m_isOperational;

        private DateTime m_lastDataReceived = DateTime.MinValue;
        private bool m_disposed;
        private readonly object m_stateLock = new object();

        /// <summary>
        /// Gets or sets the expected data reception period.
        /// </summary>
        public TimeSpan ExpectedDataReceptionPeriod
        {
            get
            {
                return m_expectedDataReceptionPeriod;
            }
            set
            {
                m_expectedDataReceptionPeriod = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is operational.
        /// </summary>
        /// <value><c>true</c> if this instance is operational; otherwise, <c>false</c>.</value>
        public bool IsOperational
        {
            get { return m_isOperational; }
            protected set
            {
                if (value != IsOperational)
                {
                    m_isOperational = value;
                    RaiseIsOperationalChanged(m_isOperational);
                }
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        protected SubmoduleType Type
        {
            get { return m_submoduleType; }
        }

        /// <summary>
        /// Gets the tracer.
        /// </summary>
        /// <value>The tracer.</value>
        protected TraceSource Tracer { get; private set; }

        /// <summary>
        /// Gets a value indicating whether data was received recently.
        /// </summary>
        /// <value>
        /// <c>true</c> if data was received recently; otherwise, <c>false</c>.
        /// </value>
        protected bool WasDataReceivedRecently
        {
            get
            {
                // Counts as recent when data arrived within ExpectedDataReceptionPeriod. Because
                // m_lastDataReceived starts at MinValue, this is false until the first data
                // arrives.
                return (DateTime.Now - m_lastDataReceived) <= ExpectedDataReceptionPeriod;
            }
        }

        /// <summary>
        /// Called when buffer changed.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        protected abstract void OnBufferChanged(ref string buffer);

        /// <summary>
        /// Processes the parsed message.
        /// </summary>
        /// <param name="message">The message.</param>
        protected abstract void ProcessParsedMessage(string message);

        /// <summary>
        /// Raised when raw data are received.
        /// </summary>
        public event Action<string> RawDataReceived;
        /// <summary>
        /// Raised when raw data are being send.
        /// </summary>
        public event Action<string> RawDataSent;
        /// <summary>
        /// Raised whenever the state of this submodule change.
        /// </summary>
        public event EventHandler<IsOperationalEventArgs> IsOperationalChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="Submodule"/> class.
        /// </summary>
        protected Submodule()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Submodule"/> class.
        /// </summary>
        /// <param name="submoduleType">Type of the submodule.</param>
        protected Submodule(SubmoduleType submoduleType)
        {
            m_submoduleType = submoduleType;
            Tracer = new TraceSource(submoduleType.ToString());

            // Creating the worker and the timer under this lock makes sure only one worker runs
            // per group of live modules.
            lock (SerialModules)
            {
                SerialModules.Add(this);
                if (SerialModules.Count == 1)
                {
                    // Clears the quit signal left by an earlier shutdown so the new worker does
                    // not exit as soon as it starts.
                    QuitEvent.Reset();
                    s_workerThead = new Thread(ProcessQueuedMessagesThread)
                    {
                        IsBackground = true,
                        Name = "ProcessMsg"
                    };
                    // The first module is passed as state and used only to log worker errors.
                    // Those errors go to its tracer even after that module is disposed.
                    s_workerThead.Start(this);
                    CheckStateTimer.Change(CheckStateTimeout, CheckStateTimeout);
                }
            }
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            InternalDispose(true);
        }

        /// <summary>
        /// Dispose this instance
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <inheritdoc />
        ~Submodule()
        {
            InternalDispose(false);
        }

        private static void OnCheckStateTimerTick(object state)
        {
            lock (SerialModules)
            {
                foreach (var module in SerialModules)
                {
                    lock (module.m_stateLock)
                    {
                        module.RefreshOperationalState();
                    }
                }
            }
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Queues the parsed message.
        /// </summary>
        /// <param name="message">The new parsed message.</param>
        protected void QueueParsedMessages(string message)
        {
            lock (Queue)
            {
                Tracer.TraceEvent(TraceEventType.Verbose, (int)m_submoduleType, "Parsed: " + message);
                Queue.Enqueue(new KeyValuePair<Submodule, string>(this, message));
            }
        }

        /// <summary>
        /// Raises the <see cref="E:RawDataReceived" /> event.
        /// </summary>
        /// <param name="line">The line.</param>
        protected void RaiseRawDataReceived(string line)
        {
            // Line breaks are stripped before logging and buffering, but the handlers receive the
            // raw line unchanged.
            var lineWithoutBreaks = line.Replace("\r", string.Empty).Replace("\n", string.Empty);
            Tracer.TraceEvent(TraceEventType.Verbose, (int)m_submoduleType, "IN: " + lineWithoutBreaks);

            lock (m_stateLock)
            {
                m_lastDataReceived = DateTime.Now;
                RefreshOperationalState();
            }

            // Input made only of line breaks still marks data as received but adds nothing to the
            // buffer.
            if (!string.IsNullOrEmpty(lineWithoutBreaks))
                BufferChanged(lineWithoutBreaks);

            var handler = RawDataReceived;
            if (handler != null)
            {
                WaitCallback doWork = o =>
                {
                    handler(line);
                };
                // Handlers run on the thread pool so that a slow subscriber cannot hold up the
                // serial read.
                ThreadPool.QueueUserWorkItem(doWork);
            }
        }

        /// <summary>
        /// Raises the <see cref="RawDataSent"/> event.
        /// </summary>
        /// <param name="data">The data that as been sent to the port.</param>
        protected void RaiseRawDataSent(string data)
        {
            Tracer.TraceEvent(TraceEventType.Verbose, -(int)m_submoduleType, "OUT: " + data);

            var handler = RawDataSent;
            if (handler != null)
            {
                WaitCallback doWork = o =>
                {
                    handler(data);
                };
                ThreadPool.QueueUserWorkItem(doWork);
            }
        }

        /// <summary>
        /// Refreshes the state of the operational.
        /// </summary>
        protected virtual void RefreshOperationalState()
        {
            IsOperational = WasDataReceivedRecently;
        }

        private static void ProcessQueuedMessagesThread(object state)
        {
            var module = (Submodule)state;
            var waitHandles = new WaitHandle[]
            {
                QuitEvent,
                DataEvent
            };
            while (true)
            {
                try
                {
                    // WaitAny returns the lowest signalled index, so a quit request takes priority
                    // over pending data.
                    var result = WaitHandle.WaitAny(waitHandles);
                    if (result == 0) // quit
                        break;

                    KeyValuePair<Submodule, string>[] queuedMessages;
                    lock (Queue)
                    {
                        // The queue is taken as a snapshot and cleared under the lock, then
                        // processed without holding it, so producers are not blocked by
                        // ProcessParsedMessage.
                        queuedMessages = Queue.ToArray();
                        Queue.Clear();
                    }
                    foreach (var item in queuedMessages)
                    {
                        try
                        {
                            item.Key.ProcessParsedMessage(item.Value);
                            item.Key.Tracer.TraceEvent(TraceEventType.Information, (int)item.Key.m_submoduleType, "Processed: " + item.Value);
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch (Exception itemEx)
                        {
                            item.Key.Tracer.TraceEvent(TraceEventType.Error, (int)item.Key.m_submoduleType, itemEx.Message);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Time to quit. 
                }
                catch (Exception ex)
                {
                    // An error is logged and the loop keeps running; an error in one message does
                    // not stop the other messages in that batch.
                    module.Tracer.TraceEvent(TraceEventType.Error, (int)module.m_submoduleType, ex.Message);
                }
            }
        }

        /// <summary>
        /// The subclass parses the buffer under the Queue lock and removes what it has consumed
        /// through the ref parameter. The lock makes sure queued messages and the data event are
        /// signalled together.
        /// </summary>
        private void BufferChanged(string newData)
        {
            lock (Queue)
            {
                m_buffer += newData;
                OnBufferChanged(ref m_buffer);

                if (Queue.Count != 0)
                {
                    DataEvent.Set();
                }
            }
        }

        private void InternalDispose(bool disposing)
        {
            if (m_disposed)
                return;

            if (s_workerThead != null)
            {
                lock (SerialModules)
                {
                    SerialModules.Remove(this);
                    // When the last module leaves, the timer is stopped and the worker is told to
                    // quit. The wait for it is capped at 5 s, and the SerialModules lock is held
                    // during that wait.
                    if (SerialModules.Count == 0)
                    {
                        CheckStateTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        try
                        {
                            QuitEvent.Set();
                        }
                        catch (ObjectDisposedException)
                        {
                            // Whatever.
                        }
                        s_workerThead.Join(5000);
                    }
                }
            }

            try
            {
                Dispose(disposing);
            }
            finally
            {
                if (Tracer != null)
                {
                    Tracer.Close();
                }

                // Marked as disposed in the finally block, so a second call does nothing even when
                // Dispose(disposing) throws.
                m_disposed = true;
            }
        }

        private void RaiseIsOperationalChanged(bool isOperational)
        {
            var handler = IsOperationalChanged;
            if (handler != null)
            {
                // Raised on whichever thread changed the state, either the serial data thread or
                // the shared timer thread.
                handler(this, new IsOperationalEventArgs(isOperational));
            }
        }
    }
}
