/*
 * Holds the error strings carried by authentication results. CreateAuthenticationException
 * compares against identical literals rather than these constants, so edit both together.
 */
namespace Lantedor.QualaZo.Cloud.Infrastructure.Constants
{
    public static class AuthenticationConstants
    {
        public const string ExpiredErrorMessage = "Expired";
        public const string FeatureMissing = "FeatureMissing";
        public const string TokenRevokedErrorMessage = "TokenRevoked";
        public const string UnauthenticatedErrorMessage = "Unauthenticated";
        public const string UserCanceled = "Canceled";
    }
}
