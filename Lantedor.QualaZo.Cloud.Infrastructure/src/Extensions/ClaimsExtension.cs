using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Extensions
{
    public static class ClaimsExtension
    {
        /// <summary>
        /// Retrieve a claim value from a set of claims by claim name.
        /// </summary>
        /// <param name="claims">Claims to search.</param>
        /// <param name="claimName">Claim type to look for.</param>
        /// <returns>The value of the first matching claim, or null if none matches.</returns>
        public static string GetByClaimName(this IEnumerable<Claim> claims, string claimName)
        {
            // Claim types are compared exactly; with duplicate claims the first one wins, and null
            // claims throw.
            return claims
                   .Where(claim => claim.Type == claimName)
                   .Select(claim => claim.Value)
                   .FirstOrDefault();
        }
    }
}
