namespace Lantedor.QualaZo.Cloud.Infrastructure.Enumerations
{
    /// <summary>
    /// Represents the user authentication status.
    /// </summary>
    public enum UserAuthenticationStatus
    {
        /// <summary>
        /// Unauthenticated is 0 and is the default value.
        /// </summary>
        Unauthenticated,
        Authenticated,
        Expired,
    }
}
