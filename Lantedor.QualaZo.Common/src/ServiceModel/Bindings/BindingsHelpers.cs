using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Common.ServiceModel.Bindings
{
    /// <summary>
    /// Useful methods for WCF bindings
    /// </summary>
    public static class BindingsHelpers
    {
        #region Public Methods

        /// <summary>
        /// Tries to get the callback client ip information using the RemoteEndpointMessageProperty located in the incoming message properties of the current operation context.
        /// </summary>
        /// <param name="address">Remote IP Address of the client.</param>
        /// <param name="port">The port number used for the operation.</param>
        /// <returns>True if succesful, otherwise false.</returns>
        public static bool GetClientIp(out string address, out int port)
        {
            try
            {
                var messageProperty = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                address = (messageProperty == null) ? string.Empty : messageProperty.Address;
                port = (messageProperty == null) ? 0 : messageProperty.Port;
            }
            catch (Exception e)
            {
                MessageManager.This.PostWarning("Problem getting client IP", e);
                address = string.Empty;
                port = 0;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the wcf http binding with the appropriate timeouts, message sizes etc.
        /// </summary>
        /// <returns>The http binding.</returns>
        public static System.ServiceModel.Channels.Binding GetHttpBinding()
        {
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.None)
            {
                CloseTimeout = new TimeSpan(0, 1, 0),
                OpenTimeout = new TimeSpan(0, 1, 0),
                ReceiveTimeout = new TimeSpan(0, 1, 0),
                SendTimeout = new TimeSpan(0, 1, 0),
                AllowCookies = false,
                BypassProxyOnLocal = false,
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MaxBufferSize = int.MaxValue,
                MaxBufferPoolSize = 2147483647,
                MaxReceivedMessageSize = 2147483647,
                MessageEncoding = WSMessageEncoding.Text,
                TextEncoding = Encoding.UTF8,
                TransferMode = TransferMode.Buffered,
                UseDefaultWebProxy = true,
                ReaderQuotas = new XmlDictionaryReaderQuotas
                {
                    MaxDepth = int.MaxValue,
                    MaxStringContentLength = int.MaxValue,
                    MaxBytesPerRead = int.MaxValue,
                    MaxNameTableCharCount = int.MaxValue,
                    MaxArrayLength = int.MaxValue
                }
            };
            return binding;
        }

        /// <summary>
        /// Builds the wcf net.tcp binding with the appropriate timeouts, message sizes etc.
        /// </summary>
        /// <returns>The net.tcp binding.</returns>
        public static System.ServiceModel.Channels.Binding GetNetTcpBinding()
        {
            var binding = new NetTcpBinding(SecurityMode.None)
            {
                CloseTimeout = TimeSpan.FromMinutes(1),
                OpenTimeout = TimeSpan.FromMinutes(1),
                ReceiveTimeout = TimeSpan.FromMinutes(1),
                SendTimeout = TimeSpan.FromMinutes(1),
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MaxBufferSize = int.MaxValue,
                MaxBufferPoolSize = 2147483647,
                MaxReceivedMessageSize = 2147483647,
                TransferMode = TransferMode.Buffered
            };
            return binding;
        }

        /// <summary>
        /// Builds the wcf net.tcp binding with the appropriate timeouts, message sizes etc.
        /// </summary>
        /// <returns>The net.tcp binding.</returns>
        public static System.ServiceModel.Channels.Binding GetNetTcpBindingOle()
        {
            var binding = new NetTcpBinding(SecurityMode.None)
            {
                CloseTimeout = TimeSpan.FromMinutes(1),
                OpenTimeout = TimeSpan.FromMinutes(1),
                ReceiveTimeout = TimeSpan.FromMinutes(1),
                SendTimeout = TimeSpan.FromMinutes(1),
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MaxBufferSize = int.MaxValue,
                MaxBufferPoolSize = 2147483647,
                MaxReceivedMessageSize = 2147483647,
                TransferMode = TransferMode.Buffered,
                TransactionProtocol = TransactionProtocol.OleTransactions
            };
            binding.ReliableSession.InactivityTimeout = TimeSpan.FromMinutes(30);
            return binding;
        }

        #endregion
    }
}
