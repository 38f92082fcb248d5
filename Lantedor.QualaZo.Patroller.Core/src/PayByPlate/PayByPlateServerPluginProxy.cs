using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Lantedor.QualaZo.Patroller.Core.PayByPlateService;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// WCF client of the pay-by-plate plugin hosted in the mobile server. Open connects in the
    /// background to the first of the endpoints that answers Ping, in the order given, and raises
    /// Connected; when no endpoint answers the proxy ends Faulted and the next Open tries again.
    /// Closing an open connection, or its channel faulting, raises Disconnected.
    /// </summary>
    public class PayByPlateServerPluginProxy : IDisposable
    {
        private readonly object m_lock = new object();
        private readonly List<EndpointAddress> m_endpoints;
        private ChannelFactory<IMobilePBPService> m_factory;
        private CommunicationState m_state = CommunicationState.Created;
        private bool m_isDisposed;

        public PayByPlateServerPluginProxy(IEnumerable<EndpointAddress> endpoints)
        {
            m_endpoints = new List<EndpointAddress>(endpoints);
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler StateChanged;

        /// <summary>
        /// The service channel; valid while <see cref="IsConnected"/>.
        /// </summary>
        public IMobilePBPService Client { get; private set; }

        public CommunicationState State
        {
            get { lock (m_lock) return m_state; }
        }

        public bool IsConnected => State == CommunicationState.Opened;

        public bool IsConnectedOrConnecting
        {
            get
            {
                var state = State;
                return state == CommunicationState.Opened || state == CommunicationState.Opening;
            }
        }

        /// <summary>
        /// Starts connecting, unless the proxy is connected or already connecting.
        /// </summary>
        public void Open()
        {
            lock (m_lock)
            {
                if (m_isDisposed || m_state == CommunicationState.Opened || m_state == CommunicationState.Opening)
                    return;
                m_state = CommunicationState.Opening;
            }
            OnStateChanged();
            Task.Run(() => Connect());
        }

        /// <summary>
        /// Closes the connection; raises Disconnected when it was open.
        /// </summary>
        public void Close()
        {
            ChannelFactory<IMobilePBPService> factory;
            bool wasOpen;
            lock (m_lock)
            {
                factory = m_factory;
                m_factory = null;
                Client = null;
                wasOpen = m_state == CommunicationState.Opened;
                m_state = CommunicationState.Closed;
            }

            if (factory != null)
                factory.Abort();

            OnStateChanged();
            if (wasOpen)
                Disconnected?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                if (m_isDisposed)
                    return;
                m_isDisposed = true;
            }
            Close();
        }

        private void Connect()
        {
            foreach (var endpoint in m_endpoints)
            {
                var factory = new ChannelFactory<IMobilePBPService>(CreateBinding(endpoint.Uri), endpoint);
                try
                {
                    var channel = factory.CreateChannel();
                    ((ICommunicationObject)channel).Open();
                    if (!channel.Ping())
                    {
                        factory.Abort();
                        continue;
                    }

                    lock (m_lock)
                    {
                        // Closed or disposed while connecting.
                        if (m_isDisposed || m_state != CommunicationState.Opening)
                        {
                            factory.Abort();
                            return;
                        }
                        m_factory = factory;
                        Client = channel;
                        m_state = CommunicationState.Opened;
                    }
                    ((ICommunicationObject)channel).Faulted += OnChannelFaulted;
                    OnStateChanged();
                    Connected?.Invoke(this, EventArgs.Empty);
                    return;
                }
                catch (Exception)
                {
                    factory.Abort();
                }
            }

            lock (m_lock)
            {
                if (m_state != CommunicationState.Opening)
                    return;
                m_state = CommunicationState.Faulted;
            }
            OnStateChanged();
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            lock (m_lock)
            {
                if (!ReferenceEquals(sender, Client))
                    return;
            }
            Close();
        }

        private void OnStateChanged()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        private static Binding CreateBinding(Uri uri)
        {
            if (uri.Scheme == Uri.UriSchemeNetTcp)
                return new NetTcpBinding(SecurityMode.None);
            return new BasicHttpBinding(uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
        }
    }
}
