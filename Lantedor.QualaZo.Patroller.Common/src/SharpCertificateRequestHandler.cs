using CefSharp;
using CefSharp.Handler;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Lantedor.QualaZo.Patroller.Common
{
    public class SharpCertificateRequestHandler : RequestHandler
    {
        /// <summary>
        /// Called on the IO thread to filter SSL certificate errors. Return true to continue the 
        /// request and callback.Continue to continue or callback.Cancel to ca.
        /// </summary>
        /// <param name="chromiumWebBrowser">The ChromiumWebBrowser control that raised this event.</param>
        /// <param name="requestUrl">URL of the resource that is being blocked</param>
        /// <param name="sslInfo">the SSL information for the blocked resource</param>
        /// <param name="callback">allows you to continue or cancel the request</param>
        protected override bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            var cert = sslInfo.X509Certificate as X509Certificate2;
            if ((sslInfo.CertStatus & CertStatus.AuthorityInvalid) == CertStatus.AuthorityInvalid && cert.IssuerName.Name != null && cert.IssuerName.Name.Equals(cert.SubjectName.Name) && new Uri(requestUrl).IsLoopback)
            {
                //we can only ignore errors from a valid certificate for localhost in Patroller Config/Control.
                callback.Continue(true);
                return true;
            }
            else if ((sslInfo.CertStatus & CertStatus.CommonNameInvalid) == CertStatus.CommonNameInvalid)
            {
                var subjectName = cert.SubjectName.Name;
                var uri = new Uri(requestUrl);
                if (!string.IsNullOrEmpty(subjectName))
                {
                    if (subjectName.Contains("CN=Sharp", StringComparison.OrdinalIgnoreCase) || string.Equals(cert.GetNameInfo(X509NameType.SimpleName, false), uri.Host, StringComparison.OrdinalIgnoreCase))
                    {
                        callback.Continue(true);
                        return true;
                    }
                }
            }
            callback.Dispose();
            return false;
        }
    }
}
