using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Interfaces.Communication
{
    /// <summary>
    /// State diagnostic provider.
    /// </summary>
    public interface IAuthenticationStateDiagnosticProvider
    {
        /// <summary>
        /// Gets a diagnostic replicating the provided authentication state.
        /// <para/>
        /// This method should never return null.
        /// </summary>
        /// <param name="info">Latest known authentication state.</param>
        /// <returns>Returns the diagnostic information associated with the state.</returns>
        Diagnostic GetDiagnostic(AuthenticationInfo info);
    }
}
