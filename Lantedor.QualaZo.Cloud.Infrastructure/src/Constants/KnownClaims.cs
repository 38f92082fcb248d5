/*
 * Holds the claim type URIs used to look up device, contact, name, feature, principal and tenant
 * values in a claim set. GetByClaimName matches claim types by exact ordinal string equality, so
 * each value must equal the issued claim type character for character.
 */
namespace Lantedor.QualaZo.Cloud.Infrastructure.Constants
{
    public static class KnownClaims
    {
        public const string DeviceId = "http://schemas.autovuptms.com/ws/2018/01/identity/claims/deviceid";
        public const string Email = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress";
        public const string FirstName = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/givenname";
        public const string Feature = "http://schemas.autovuptms.com/ws/2018/06/identity/claims/feature";
        public const string LastName = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/surname";
        public const string PrincipalId = "http://schemas.autovuptms.com/ws/2017/08/identity/claims/principalid";
        public const string TenantId = "http://schemas.autovuptms.com/ws/2017/08/identity/claims/tenantid";
    }
}
