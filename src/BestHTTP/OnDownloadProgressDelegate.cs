/*
 * Download progress callback giving the downloaded amount and the total length as int.
 */
namespace BestHTTP
{
    using BestHTTP.Cookies;

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
}
