/*
 * Callback that receives the request just before its headers are sent.
 */
namespace BestHTTP
{
    using BestHTTP.Cookies;

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
}
