/*
 * Maps a failed AuthenticateResult's error string to an exception that callers can catch by
 * category: expired token, revoked or unauthenticated credentials, user cancellation, or a general
 * AuthenticationException for anything else. The string matching is exact and case-sensitive.
 */
using System;
using System.Security.Authentication;
using Lantedor.QualaZo.Cloud.Infrastructure.Exceptions;
using Lantedor.QualaZo.Cloud.Infrastructure.ValueObjects.Communication;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Extensions
{
     public static class AuthenticationResultExtension
    {
        /// <summary>
        /// Creates an exception based on the error message.
        /// </summary>
        /// <param name="result">Authentication result</param>
        /// <returns>The exception based on the error message.</returns>
        public static Exception CreateAuthenticationException(this AuthenticateResult result)
        {
            if (result == null) { throw new ArgumentNullException(nameof(result)); }

            Guard.ArgumentNotNull(result, nameof(result));
            Guard.IsNot(result.IsError, false, "result.IsError");

            if (result.Error == "Expired")
            {
                return new TokenExpiredException(result.Error);
            }

            if (result.Error  == "TokenRevoked" || result.Error == "Unauthenticated")
            {
                return new InvalidCredentialException(result.Error);
            }

            if (result.Error  == "Canceled")
            {
                // The cancellation exception carries no message, so result.Error is dropped here.
                return new OperationCanceledException();
            }

            // Any other text lands here with the error as its message, including the
            // feature-missing string and a null Error.
            return new AuthenticationException(result.Error);
        }
    }
}
