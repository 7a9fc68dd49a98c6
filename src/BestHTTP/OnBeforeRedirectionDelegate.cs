/*
 * Callback that gets the original request, the response and the redirect Uri, and returns a bool.
 */
namespace BestHTTP
{
    using BestHTTP.Cookies;
    using System;

    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}
