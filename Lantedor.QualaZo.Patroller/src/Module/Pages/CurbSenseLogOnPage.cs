/*
 * The CurbSense log-on: signs the user in to the CurbSense cloud through the CurbSense service's
 * authentication (OpenID, in the service's log-on browser). Its view shows the result and closes
 * with true once signed in; the workspace then runs the Patroller log-in and the city choice.
 */
using System;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Module.Pages
{
    public sealed class CurbSenseLogOnPage : IDisposable
    {
        private readonly CurbSenseLogOnPageView m_view;

        public CurbSenseLogOnPage(CurbSenseLogOnPageView view)
        {
            m_view = view;
        }

        /// <summary>
        /// Gets why the last log-on failed; empty after a successful one.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// Signs in to CurbSense; true when the user is signed in.
        /// </summary>
        public async Task<bool> LogOnAsync()
        {
            var curbSenseService = QualazoServices.TryGet<ICurbSenseService>();
            if (curbSenseService?.AuthenticationService == null)
            {
                ErrorMessage = Language.STE_MESSAGE_ERROR_LOGIN_CURBSENSE_SERVICES;
                return false;
            }

            var result = await curbSenseService.AuthenticationService.LogOnAsync();
            ErrorMessage = result.IsError ? Language.STE_MESSAGE_ERROR_LOGIN_CURBSENSE_SERVICES + Environment.NewLine + result.Error : string.Empty;
            return !result.IsError;
        }

        public void Dispose()
        {
        }
    }
}
