using System;
using System.ServiceModel;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.ServiceModel.Bindings;

namespace Lantedor.QualaZo.Common.ServiceModel;

/// <summary>
/// Class encapsulating a WCF service host.
/// </summary>
public abstract class ServiceHostWrapper
{
	#region Fields
	private ServiceHost m_host;
	protected readonly IMessageManager m_messageManager;
	#endregion //Fields

	#region Event Handlers
	/// <summary>
	/// Delegate method used to notify when the host state is changed.
	/// The value in parameter will tell the host state.
	///   True  : The host is opened
	///   False : The host is closed
	/// </summary>
	public event Action<bool> EventHostStateChanged;
	#endregion //Event Handlers

	#region Properties
    /// <summary>
    /// Indicates if the host is Opened or not.
    /// </summary>
    public bool HostOpened { get; set; }

    /// <summary>
    /// Gets the name of the service.
    /// </summary>
    public string ServiceName { get; }
    #endregion //Properties
    protected ServiceHostWrapper(string serviceName, IMessageManager messageManager)
    {
        ServiceName = serviceName;
        m_messageManager = messageManager;
    }


    #region Event methods
    /// <summary>
    /// Called when a message is received that cant be correctly assigned to the contract.
    /// </summary>
    /// <param name="sender">Object that triggered the event.</param>
    /// <param name="e">Arguments for the event.</param>
    private void OnUnknownMessageReceived(object sender, UnknownMessageReceivedEventArgs e)
    {
        // The message body is written into the warning, and a null message leaves it empty.
        m_messageManager.PostWarning("ServiceHostWrapper", $"Wcf service has received an unknow message:\n{e.Message?.ToString()}");
    }

    /// <summary>
    /// Occurs when the host is closed.
    /// </summary>
    /// <param name="sender">Object that triggered the event.</param>
    /// <param name="e">Arguments for the event.</param>
    private void OnHostClosed(object sender, EventArgs e)
    {
        this.HostOpened = false;
        this.TriggerEventHostStateChanged();
    }

    /// <summary>
    /// Occurs when the host is opened.
    /// </summary>
    /// <param name="sender">Object that triggered the event.</param>
    /// <param name="e">Arguments for the event.</param>
    private void OnHostOpened(object sender, EventArgs e)
    {
        this.HostOpened = true;
        this.TriggerEventHostStateChanged();
    }
    #endregion //Event methods

    /// <summary>
    /// Close host and destroy all.
    /// </summary>
    /// <returns>True if host closed; otherwise returns false.</returns>
    public bool CloseHost()
    {
        // A host that was never initialized counts as closed.
        if (m_host == null)
        {
            return true;
        }

        var aborted = false;
        try
        {
            m_host.Close();
            // This flag is set only after Close succeeds, so any failure makes the finally block
            // call Abort.
            aborted = true;
        }
        catch (Exception e)
        {
            m_messageManager.PostWarning(ServiceName, "Problem closing WCF host.", e);
            // The finally block still runs after this return, so the host is aborted before false
            // reaches the caller.
            return false;
        }
        finally
        {
            if (!aborted)
            {
                m_host.Abort();
            }
        }

        return true;
    }

    /// <summary>
    /// Open Host.
    /// </summary>
    /// <returns>True if host openned; otherwise returns false.</returns>
    public bool OpenHost()
    {
        if (m_host == null)
        {
            m_messageManager.PostWarning(ServiceName, "Could not open wcf host. Host not initialized.");
            return false;
        }

        var aborted = false;
        try
        {
            // A failed Open is followed by Abort, leaving the host faulted; initialize again
            // before reopening.
            m_host.Open();
            aborted = true;
        }
        catch (Exception e)
        {
            m_messageManager.PostWarning(ServiceName, "Problem opening WCF host.", e.ToString());
            return false;
        }
        finally
        {
            if (!aborted)
            {
                m_host.Abort();
            }
        }

        return true;
    }

    /// <summary>
    /// Initializes the specified host with an endpoint url, a contract, a policy and a wcf singleton service object.
    /// </summary>
    /// <param name="endPointUrl">WCF endpoint url.</param>
    /// <param name="namespaceUrl">WCF namespace.</param>
    /// <param name="contractType">WCF Request / Response data contract.</param>
    /// <param name="singletonWcfServiceObject">A concrete WCF service object.</param>
    /// <returns>True if initialized; otherwise returns false.</returns>
    protected virtual bool Initialize(string endPointUrl, string namespaceUrl, Type contractType, object singletonWcfServiceObject)
    {
        try
        {
            m_messageManager.PostInfo(ServiceName, "Initializing...");

            if (m_host != null)
            {
                // The old host is closed first so its listener is released and HostOpened is
                // updated, then its handlers are removed.
                this.CloseHost();
                this.DisconnectHostHandlers();
            }

            //
            // Instantiate host base address with singleton wcf service object
            //
            m_host = new ServiceHost(singletonWcfServiceObject, new Uri(endPointUrl));
            // Handlers are attached before Open so the Opened event is not missed.
            this.ConnectHostHandlers();

            //
            // Add service endpoint with a Http binding
            //
            m_host.AddServiceEndpoint(contractType, BindingsHelpers.GetHttpBinding(), string.Empty);
            // The namespace has to be set before the host opens, because the description is fixed
            // once it is open.
            m_host.Description.Namespace = namespaceUrl;

            //
            //Turn on http service metadata
            //
            var httpMetadataBehavior = m_host.Description.Behaviors.Find<System.ServiceModel.Description.ServiceMetadataBehavior>();
            // The behavior is reused when present, since adding a second one of the same type
            // throws.
            if (httpMetadataBehavior == null)
            {
                httpMetadataBehavior = new System.ServiceModel.Description.ServiceMetadataBehavior();
                m_host.Description.Behaviors.Add(httpMetadataBehavior);
            }

            httpMetadataBehavior.HttpGetEnabled = true;

            m_messageManager.PostInfo(ServiceName, "Initialized");
        }
        catch (Exception e)
        {
            // Any failure, including a bad URL, returns false instead of throwing.
            m_messageManager.PostWarning(ServiceName, "Problem starting host", e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Connects to the host event handlers
    /// </summary>
    private void ConnectHostHandlers()
    {
        m_host.UnknownMessageReceived += OnUnknownMessageReceived;
        m_host.Opened += OnHostOpened;
        m_host.Closed += OnHostClosed;
    }

    /// <summary>
    /// Disconnects from the host event handlers
    /// </summary>
    private void DisconnectHostHandlers()
    {
        m_host.UnknownMessageReceived -= OnUnknownMessageReceived;
        m_host.Opened -= OnHostOpened;
        m_host.Closed -= OnHostClosed;
    }

    /// <summary>
    /// Trigger event to notify subscribers that the host state has changed.
    /// </summary>
    private void TriggerEventHostStateChanged()
    {
        // Handlers run on whatever thread raised the host event.
        if (this.EventHostStateChanged != null)
        {
            this.EventHostStateChanged(this.HostOpened);
        }
    }
}
