// Stand-in for Lantedor.Communication's RsaProviderFactory (the maker's WCF library): the process-wide
// factory of the RSA provider that secures the client's WCF messages. The stand-in builds the
// client provider at once (again when forced) and raises ClientInitializationCompleted before
// RequestClientEncryptionProvider returns, with the failure, if any, in Error.
using System;
using System.Security.Cryptography;

namespace Lantedor.Communication.Security.Cryptography
{
    public sealed class ProviderInitializationEventArgs : EventArgs
    {
        public ProviderInitializationEventArgs(Exception error)
        {
            Error = error;
        }

        /// <summary>Null when the provider was initialized.</summary>
        public Exception Error { get; }
    }

    public sealed class RsaProviderFactory
    {
        private readonly object m_syncRoot = new object();
        private RSACryptoServiceProvider m_clientProvider;

        public static RsaProviderFactory Instance { get; } = new RsaProviderFactory();

        public event EventHandler<ProviderInitializationEventArgs> ClientInitializationCompleted;

        public void RequestClientEncryptionProvider(bool pForce)
        {
            Exception error = null;
            try
            {
                lock (m_syncRoot)
                {
                    if (m_clientProvider == null || pForce)
                        m_clientProvider = new RSACryptoServiceProvider(2048);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }

            ClientInitializationCompleted?.Invoke(this, new ProviderInitializationEventArgs(error));
        }
    }
}
