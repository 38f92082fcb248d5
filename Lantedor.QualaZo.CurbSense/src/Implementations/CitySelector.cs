/*
 * Keeps this tenant's city list and the user's selection in step with the authentication state. On
 * Connected, when nothing is loaded yet, it cancels and waits out any earlier fetch. It then
 * starts a background loop that asks the gateway for the cities every 5000 ms until a non-null
 * list arrives or the token is cancelled. A continuation moves the result onto the dispatcher
 * captured in the constructor, where it refills the observable list, posts a message for the
 * outcome, sets Loaded and picks the only city when there is exactly one. Disconnected cancels the
 * fetch and clears Loaded and the selection, while LogonMissing only cancels.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.Collections.Generic;
using Lantedor.Threading.Tasks;
using PatrollerGatewayExtensions = Lantedor.QualaZo.CurbSense.Client.Generated.PatrollerGatewayExtensions;

namespace Lantedor.QualaZo.CurbSense.Implementations
{
    /// <summary>
    /// Class used to manage available cities
    /// </summary>
    public class CitySelector : ICitySelector
    {
        /// <summary>
        /// Source tag put on every message this class posts to MessageManager.
        /// </summary>
        public const string SourceName = "CurbSense";

        /// <summary>
        /// Delay before retrying to get the city list
        /// </summary>
        private const int ErrorRetryPeriodInMs = 5000;
      
        /// <summary>
        /// Keep the list of cities available for CSPV user
        /// </summary>
        private readonly ObservableCollection<CityModel> m_cities = new ObservableCollection<CityModel>();

        /// <summary>
        /// Allows thread synchronization
        /// </summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// Get the available cities
        /// </summary>
        public ReadOnlyObservableCollection<CityModel> Cities => new ReadOnlyObservableCollection<CityModel>(m_cities);

        /// <summary>
        /// Determine if CitySelector is loaded
        /// </summary>
        public bool Loaded
        {
            get
            {
                return m_loaded;
            }
            set
            {
                lock (m_lock)
                {
                    // Assigning the current value returns early, so PropertyChanged fires only on
                    // a real change; the event is raised after the lock is released.
                    if (m_loaded == value)
                    {
                        return;
                    }
                    m_loaded = value;
                }

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Loaded)));
            }
        }

        /// <summary>
        /// Returns the city that has been selected by the user
        /// </summary>
        public CityModel SelectedCity
        {
            get
            {
                return m_city;
            }
            set
            {
                lock (m_lock)
                {
                    // Null is always accepted and clears the selection; any other value must
                    // already be in m_cities, or it is logged and ignored with no event raised.
                    if (value != null && Cities.Contains(value) == false)
                    {
                        m_logger.TraceEvent(TraceEventType.Error, 0, "Cannot select a city that is not in the available cities.");
                        return;
                    }
                    m_city = value;
                }
                // Unlike Loaded, this fires even when the same city is assigned again.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedCity)));
            }
        }

        /// <summary>
        /// Event handler that will be invoked when an object implementing the ICitySelector interface changes its state
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Thread synchronization
        /// </summary>
        readonly Dispatcher m_dispatcher;

        /// <summary>
        /// Signals when an outstanding task should be canceled
        /// </summary>
        private CancellationTokenSource m_cancellationTokenSource;

        /// <summary>
        /// City selected by the CSPV user
        /// </summary>
        private CityModel m_city;

        /// <summary>
        /// Determinates if the city selection is initialized.
        /// </summary>
        private bool m_loaded = false;

        /// <summary>
        /// Provides logging and tracing capabilities to the class.
        /// </summary>
        private readonly TraceSource m_logger;

        /// <summary>
        /// Used for logging
        /// </summary>
        private string m_loginName;

        /// <summary>
        /// Communicates with the cloud
        /// </summary>
        readonly IPatrollerGateway m_patrollerGateway;

        /// <summary>
        /// task getting available cities
        /// </summary>
        Task m_refreshCitiesTask;

        /// <summary>
        /// Tenant currently connected
        /// </summary>
        private string m_tenantId;

        /// <summary>
        /// City selector constructor
        /// </summary>
        /// <param name="gateway">Gateway.</param>
        /// <param name="logger">Trace source for logging.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when parameters are null.</exception>
        public CitySelector(IPatrollerGateway gateway, TraceSource logger)
        {
            m_patrollerGateway = gateway ?? throw new ArgumentNullException(nameof(gateway));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // The dispatcher of the constructing thread is the one every later state and
            // collection update is marshalled to.
            m_dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Method to handle the service state changed event
        /// </summary>
        /// <param name="sender">The object raising the event.</param>
        /// <param name="e">The event data.</param>
        public void OnServiceStateChanged(object sender, AuthenticationStateChangedEventArgs e)
        {
            // Connection states other than these three are ignored.
            switch (e.State.ConnectionState)
            {
                case ConnectionState.Connected:
                    // Stored even when already loaded; RefreshCityListAsync reads m_tenantId on
                    // every attempt, and the log messages use both fields.
                    m_tenantId = e.State.TenantId;
                    m_loginName = e.State.Identity.LoginName;
                    // A reconnect while loaded keeps the current list; a new fetch starts only
                    // after Disconnected has cleared Loaded.
                    if (!Loaded)
                    {
                        m_logger.TraceEvent(TraceEventType.Verbose, 0, "Getting available cities from the Central Parking Validation.");

                        // Cancel any pending tasks.
                        m_cancellationTokenSource?.Cancel();
                        // The old chain must end before its token source is disposed and replaced.
                        m_refreshCitiesTask?.WaitSilent(); // Do not cancel in the middle of the action.
                        m_cancellationTokenSource?.Dispose();

                        // Create a new CancellationTokenSource for the new download. This token will be used to cancel the task
                        // when we are no longer able to perform the download.
                        m_cancellationTokenSource = new CancellationTokenSource();
                        var token = m_cancellationTokenSource.Token;

                        // Task.Run unwraps the async lambda into a Task of the list; ContinueWith
                        // runs on success, fault or cancel and receives this token, so it is
                        // unaffected by a later replacement of m_cancellationTokenSource.
                        m_refreshCitiesTask = Task.Run(() => RefreshCityListAsync(token), token).ContinueWith(previousTask => OnCityListAvailable(previousTask, token));
                    }
                    break;
                case ConnectionState.Disconnected:

                    // Cancel any pending tasks.
                    m_cancellationTokenSource?.Cancel();
                    m_refreshCitiesTask?.WaitSilent(); // Do not cancel in the middle of the action.
                    // Cleared so the next Connected event does not wait on a finished chain.
                    m_refreshCitiesTask = null; // Will need to be re-initialized.
                    m_cancellationTokenSource?.Dispose();
                    m_cancellationTokenSource = null;

                    // m_cities itself is kept here; it is replaced only when the next fetch
                    // completes.
                    ClearLoadedState();
                    break;
                case ConnectionState.LogonMissing:

                    // Cancel any pending tasks.
                    m_cancellationTokenSource?.Cancel();
                    m_refreshCitiesTask?.WaitSilent(); // Do not cancel in the middle of the action.
                    m_refreshCitiesTask = null; // Will need to be re-initialized.
                    m_cancellationTokenSource?.Dispose();
                    m_cancellationTokenSource = null;
                    // Loaded and the selection stay as they were, so a later Connected event
                    // fetches again only if Loaded is still false.
                    break;
            }
        }

        private void ClearLoadedState()
        {
            // Called from the event thread, so the loaded flag is cleared at once and the
            // notifications are posted at DataBind priority without blocking the caller.
            if (!m_dispatcher.CheckAccess())
            {
                bool wasLoaded;
                lock (m_lock)
                {
                    wasLoaded = m_loaded;
                    m_loaded = false;
                }
                Action action = () =>
                {
                    if (wasLoaded)
                    {
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Loaded)));
                    }
                    SelectedCity = null;
                };
                m_dispatcher.BeginInvoke(action, DispatcherPriority.DataBind);
                return;
            }

            Loaded = false;
            SelectedCity = null;
        }

        void OnCityListAvailable(Task<System.Collections.Generic.IList<CityModel>> refreshTask, CancellationToken cancellationToken)
        {
            // A cancelled fetch changes nothing and posts no message; the loop returning null
            // because of cancellation also ends here.
            if (refreshTask.IsCanceled ||
                cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // The continuation runs on a pool thread and re-posts itself, so this token check runs
            // again on the dispatcher and drops a result cancelled in between.
            if (!m_dispatcher.CheckAccess())
            {
                Action action = () => OnCityListAvailable(refreshTask, cancellationToken);
                m_dispatcher.BeginInvoke(action, DispatcherPriority.DataBind);
                return;
            }

            System.Collections.Generic.IList<CityModel> cities = null;
            if (!refreshTask.IsFaulted)
            {
                cities = refreshTask.Result;
                // Reached when Task.Delay fails without cancellation and the loop returns null,
                // which is then treated like an empty list.
                if (cities == null)
                {
                    m_logger.TraceEvent(TraceEventType.Verbose, 0, "Null cities returned from RefreshCityList.");
                }
            }

            // The same lock guards the SelectedCity membership check; a fault or null result
            // leaves the list empty.
            lock (m_lock)
            {
                if (m_cities.Count > 0)
                {
                    m_cities.Clear();
                }

                if (cities != null)
                {
                    m_cities.AddRange(cities);
                }
            }

            if (refreshTask.IsFaulted)
            {
                // Logs the message and the full exception tree before posting the first
                // non-aggregate exception to the user.
                m_logger.TraceEvent(TraceEventType.Error, 0, $"Error while getting the city list for user '{m_loginName} in tenant '{m_tenantId}': {refreshTask.Exception.NonAggregateMessage()}.\r\n{refreshTask.Exception}");

                MessageManager.This.PostError(SourceName, "Unable to get the city list", refreshTask.Exception.FirstNonAggregateException());
            }
            else if (cities == null || cities.Count == 0)
            {
                if (refreshTask.IsFaulted == false)
                {
                    //City list is empty
                    string message = $"No city is available for user '{m_loginName} in tenant '{m_tenantId}'. Ask an administrator to correct the situation.";
                    m_logger.TraceEvent(TraceEventType.Warning, 0, message);
                    MessageManager.This.PostWarning(SourceName, message);
                }
            }
            else if (cities.Count == 1)
            {
                // Selection itself happens after Loaded is set, below.
                string message = $"Automatically selected the only available city '{cities[0].Name}' for user '{m_loginName} in tenant '{m_tenantId}'.";
                m_logger.TraceInformation(message);
                MessageManager.This.PostInfo(SourceName, message);
            }
            else
            {
                string message = $"{cities.Count} cities are available for user '{m_loginName} in tenant '{m_tenantId}'.";
                m_logger.TraceInformation(message);
                MessageManager.This.PostInfo(SourceName, message);
            }

            // Set even after a fault or an empty list, so a reconnect without an intervening
            // Disconnected will not fetch again.
            Loaded = true;

            if (cities != null && cities.Count == 1)
            {
                // This passes the setter's Contains check because cities[0] was just added to
                // m_cities.
                SelectedCity = cities[0];
            }
        }

        /// <summary>
        /// Refresh city list of cities available to the user
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        /// <returns>List of available cities</returns>
        async Task<System.Collections.Generic.IList<CityModel>> RefreshCityListAsync(CancellationToken token)
        {
            System.Collections.Generic.IList<CityModel> cities = null;
            // An empty list ends the loop and is accepted; only null is retried. For example,
            // null, null, then three cities means two 5000 ms waits before returning the three.
            while (cities == null && !token.IsCancellationRequested)
            {
                try
                {
                    // ConfigureAwait(false) keeps the retry loop off the dispatcher thread.
                    cities = await m_patrollerGateway.GetCitiesAsync(m_tenantId, token).ConfigureAwait(false);
                    if (cities == null)
                    {
                        m_logger.TraceEvent(TraceEventType.Error, 0, $"Got an empty city list from patroller gateway. Will retry in {ErrorRetryPeriodInMs}ms.");
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions caused by cancellation are logged only at Verbose, and the loop
                    // condition then ends the loop.
                    if (token.IsCancellationRequested == false)
                    {
                        m_logger.TraceEvent(TraceEventType.Error, 0, "An error occurred while getting City list. Will retry in {0}ms : {1}\n {2}", ErrorRetryPeriodInMs, ex.Message, ex.StackTrace);
                    }
                    else
                    {
                        m_logger.TraceEvent(TraceEventType.Verbose, 0, "Getting City list operation canceled.");
                    }
                }

                if (cities == null)
                {
                    try
                    {
                        // Cancelling the token ends the wait early by throwing, which the catch
                        // below absorbs.
                        await Task.Delay(ErrorRetryPeriodInMs, token);
                    }
                    catch (Exception ex)
                    {
                        if (token.IsCancellationRequested == false)
                        {
                            m_logger.TraceEvent(TraceEventType.Error, 0, $"Unexpected error while getting City list: {ex}.");
                            // A delay failure without cancellation gives up retrying;
                            // OnCityListAvailable then reports no available city.
                            return null;
                        }

                        m_logger.TraceEvent(TraceEventType.Verbose, 0, "Getting City list operation canceled.");
                    }
                }
            }

            // Null only when cancelled before a list arrived.
            return cities;
        }
    }
}
