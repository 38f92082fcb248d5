/*
 * Marks an expired token as a kind of InvalidCredentialException, so code catching that base type
 * also catches expiry. CreateAuthenticationException produces it for the expired error string, and
 * the parameterless constructor defaults the message to that same text.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Authentication;

namespace Lantedor.QualaZo.Cloud.Infrastructure.Exceptions
{
    [Serializable]
    public class TokenExpiredException : InvalidCredentialException
    {
        public TokenExpiredException()
            : this("Expired")
        {
        }

        public TokenExpiredException(string message)
            : base(message)
        {
        }

        public TokenExpiredException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected TokenExpiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
}
