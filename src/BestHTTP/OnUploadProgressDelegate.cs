/*
 * Upload progress callback giving the uploaded amount and the total length as long.
 */
namespace BestHTTP
{
    using BestHTTP.Cookies;

    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}
