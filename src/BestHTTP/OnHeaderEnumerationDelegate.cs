/*
 * Callback invoked once per header with the header name and its list of values.
 */
namespace BestHTTP
{
    using BestHTTP.Cookies;
    using System.Collections.Generic;

    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
}
