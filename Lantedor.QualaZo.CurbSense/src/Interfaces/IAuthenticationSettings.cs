/*
 * Exposes read-only sign-in settings (client id, redirect URI, region, scope and a FeatureId) plus
 * GetStsUrl, which returns a string.
 */
using Lantedor.QualaZo.CurbSense.Enumerations;

namespace Lantedor.QualaZo.CurbSense.Interfaces
{
    public interface IAuthenticationSettings
    {
        string ClientId { get; }
        FeatureId Feature { get; }
        string RedirectUri { get; }
        string RegionId { get; }
        string Scope { get; }
        string GetStsUrl();
    }
}
