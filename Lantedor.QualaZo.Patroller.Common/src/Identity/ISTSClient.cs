/*
 * Declares two logins: an asynchronous one driven through a supplied browser, and a synchronous
 * assertion login taking plate link information and returning a token response.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient.Browser;
using System.Threading.Tasks;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Patroller.Common.Identity
{
    public interface ISTSClient
    {
        Task<AuthenticateResult> LoginAsync(IBrowser loginWebBrowser);
        TokenResponse LoginWithAssertion(PlateLinkInfo infos);
    }
}
