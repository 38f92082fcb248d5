// Stand-in for CefSharp (the embedded Chromium browser, not served by any registry): the browser,
// certificate and callback contracts and the request-handler base whose certificate-error hook
// the project overrides. A browser engine: plain contracts; the base handler refuses every
// certificate error.
using System;
using System.Security.Cryptography.X509Certificates;

namespace CefSharp
{
    public interface IWebBrowser
    {
    }

    public interface IBrowser
    {
    }

    public enum CefErrorCode
    {
        None = 0,
        CertCommonNameInvalid = -200,
        CertAuthorityInvalid = -202
    }

    [Flags]
    public enum CertStatus
    {
        None = 0,
        CommonNameInvalid = 1 << 0,
        DateInvalid = 1 << 1,
        AuthorityInvalid = 1 << 2
    }

    public interface ISslInfo
    {
        CertStatus CertStatus { get; }

        X509Certificate X509Certificate { get; }
    }

    public interface IRequestCallback : IDisposable
    {
        void Continue(bool allow);

        void Cancel();
    }
}

namespace CefSharp.Handler
{
    public class RequestHandler
    {
        protected virtual bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            return false;
        }
    }
}
