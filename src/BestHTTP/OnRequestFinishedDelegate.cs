/*
 * Callback that receives the original request together with its response when finished.
 */
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
