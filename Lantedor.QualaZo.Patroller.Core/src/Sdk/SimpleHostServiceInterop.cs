/*
 * Exposes one service object over WCF at a configured base address and reports start and stop
 * results through the shared message manager instead of throwing. The constructor builds the host
 * once around a single SimpleHostService. StartHosting opens the host and StopHosting closes it.
 * The property and the event reach that same service object through the host. When the address
 * reservation is missing, startup posts a warning that includes the commands an administrator
 * would run to grant it.
 */
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication;
using System;
using System.ServiceModel;
using System.Text;

namespace Lantedor.QualaZo.Patroller.Core.Sdk
{
    /// <summary>
    /// Start and stop a simple WCF host which has a access point for library users.
    /// </summary>
    public class SimpleHostServiceInterop
    {
        /// <summary>
        /// Built once in the constructor and never replaced. A WCF host cannot be reopened after it
        /// closes, so a later StartHosting ends in the general catch and returns false.
        /// </summary>
        private readonly ServiceHost m_host;

        /// <summary>
        /// The handle to our simple host service singleton. This is used to access it.
        /// </summary>
        public ISimpleHostContract SimpleHostServiceInstance
        {
            get
            {
                // The host wraps the one object passed at construction, and SingletonInstance
                // returns it. The cast yields null if that object does not implement the contract.
                return m_host?.SingletonInstance as ISimpleHostContract;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dbInterop">Data that will be exposed thought the SimpleHostService</param>
        /// <param name="newWantedProvider">The new wanted entry provider</param>
        /// <param name="hitManager">Hit manager.</param>
        /// <param name="overtimeHitFormManager">Overtime hit manager</param>
        /// <param name="hotlistHitFormManager">Hotlist hit manager</param>
        public SimpleHostServiceInterop(IDatabaseInterop dbInterop, INewWantedEntryProvider newWantedProvider, IHitManager hitManager, IHitProvider overtimeHitFormManager, IHitProvider hotlistHitFormManager)
        {
            string baseAddress = SettingsManager.SettingSHAddress;
            // Null, empty or relative setting values fail the absolute check and fall back to the
            // built-in default.
            if (!Uri.IsWellFormedUriString(baseAddress, UriKind.Absolute))
            {
                MessageManager.This.PostWarning("SimpleHostService", $"Provided uri '{baseAddress}' is malformed. Falling back to default uri 'http://localhost:8001/SimpleHost/'");
                baseAddress = "http://localhost:8001/SimpleHost";
            }

            m_host = new ServiceHost(new SimpleHostService(dbInterop, newWantedProvider, hitManager, overtimeHitFormManager, hotlistHitFormManager), new Uri(baseAddress));
            // Sets the XML namespace used in the service's published description and metadata.
            m_host.Description.Namespace = "http://service.example";
        }

        /// <summary>
        /// Starts hosting.
        /// </summary>
        public bool StartHosting()
        {
            try
            {
                // Open binds the base address. A missing HTTP URL reservation for the current
                // account surfaces as AddressAccessDeniedException.
                m_host?.Open();
                MessageManager.This.PostInfo("SimpleHostService", "Simple Host service started.");
                return true;
            }
            catch (AddressAccessDeniedException exception)
            {
                var sbMessage = new StringBuilder();
                if (m_host != null)
                {
                    sbMessage.AppendLine("");
                    sbMessage.AppendLine("The user under which this application is running does not appear to have sufficient privileges to host the SimpleHostService at the following URI:");
                    sbMessage.AppendLine("");
                    sbMessage.AppendLine(m_host.BaseAddresses[0].ToString());
                    Uri refusedAddress = m_host.BaseAddresses[0];
                    // Replaces the host name with the strong wildcard "+", so the reservation
                    // covers every host name on that scheme, port and path.
                    string reservationUrl = $"{refusedAddress.Scheme}://+:{refusedAddress.Port}{refusedAddress.AbsolutePath}";
                    sbMessage.AppendLine("");
                    sbMessage.AppendLine("Please contact your administrator to perform the following operation:");
                    sbMessage.AppendLine("");
                    // The reservation command names the scheme, port and path of the configured
                    // base address.
                    sbMessage.AppendFormat("  netsh http add urlacl url={0} user={1}\\{2}{3}", reservationUrl, Environment.UserDomainName, Environment.UserName, Environment.NewLine);
                    sbMessage.AppendLine("");
                    sbMessage.AppendLine("The above instructions work for Windows 7 and Windows 8. See http://msdn.microsoft.com/en-us/library/bb552361.aspx and http://technet.microsoft.com/en-us/library/cc725882(v=WS.10).aspx for more information.");
                    sbMessage.AppendLine("");
                    sbMessage.AppendLine("For Windows XP, contact your administrator to perform the following operations:");
                    sbMessage.AppendLine("");
                    sbMessage.AppendLine("Download the Support Tools at http://www.microsoft.com/en-us/download/details.aspx?id=18546 and then run");
                    sbMessage.AppendLine("");
                    sbMessage.AppendFormat("   httpcfg.exe set urlacl /u {0} /a O:WDG:WDD:(A;;RPWPCCDCLCSWRCWDWOGA;;;S-1-1-0){1}", reservationUrl, Environment.NewLine);
                    sbMessage.AppendFormat("Note: The value S-1-1-0 (Everyone) can be replaced by a specific account SID (e.g. user {0}/{1}){2}as returned by the command \"wmic useraccount get name,sid\"{2}.", Environment.UserDomainName, Environment.UserName, Environment.NewLine);
                    sbMessage.AppendLine("");
                }

                // The instructions are appended to the warning. If the host were null, the builder
                // stays empty and only the short message is posted.
                MessageManager.This.PostWarning("SimpleHostService", "Service could not be started because of limited access rights." + sbMessage, exception);
                return false;
            }
            catch (Exception exception)
            {
                // Any other failure is logged with its exception and reported as false. The host
                // may then be Faulted, which StopHosting still closes.
                MessageManager.This.PostWarning("SimpleHostService", "Service could not be started.", exception);
                return false;
            }
        }

        /// <summary>
        /// Stops hosting.
        /// </summary>
        public bool StopHosting()
        {
            // A missing host counts as already stopped.
            if (m_host == null)
            {
                return true;
            }

            // Only these states are closed. A host that is Created, Closing or Closed is left
            // alone and the call still reports success.
            if (m_host.State == CommunicationState.Opened || m_host.State == CommunicationState.Faulted || m_host.State == CommunicationState.Opening)
            {
                try
                {
                    m_host.Close();
                    MessageManager.This.PostInfo("SimpleHostService", "Simple Host service stopped");
                }
                catch (Exception exception)
                {
                    // Only the exception message is posted, without the exception object, and
                    // false tells the caller the close did not complete.
                    MessageManager.This.PostWarning("SimpleHostService", exception.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Used to relay the exit message up to the Data Collection Interop.
        /// </summary>
        public event EventHandler ExternalExitRequested
        {
            // Handlers go straight onto the concrete service object, which exists from
            // construction. Subscribing before StartHosting therefore works, and the cast relies
            // on the host wrapping a SimpleHostService.
            add { ((SimpleHostService)SimpleHostServiceInstance).ExternalExitRequested += value; }
            remove { ((SimpleHostService)SimpleHostServiceInstance).ExternalExitRequested -= value; }
        }
    }
}
