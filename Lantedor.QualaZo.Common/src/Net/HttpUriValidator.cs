using System;

namespace Lantedor.QualaZo.Common.Net
{
    /// <summary>
    /// Validates HTTP-based URIs.
    /// </summary>
    public static class HttpUriValidator
    {
        /// <summary>
        /// Check if uri given is a valid http uri.
        /// </summary>
        public static bool IsValid(string uri)
        {
            // Stays false when the constructor throws, so null, empty or relative strings are
            // reported invalid instead of raising.
            var valid = false;

            try
            {
                var httpUri = new Uri(uri);

                // Only absolute http and https URIs pass, so ftp, file or mailto addresses are
                // rejected even when well formed.
                valid = httpUri.Scheme == Uri.UriSchemeHttp || httpUri.Scheme == Uri.UriSchemeHttps;
            }
            catch (Exception) { }

            return valid;
        }
    }
}
