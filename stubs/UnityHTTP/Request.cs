// Stand-in for UnityHTTP's HTTP.Request. The game only constructs one and discards it
// (HttpHelper.cs SignUp) before sending the same data through BestHTTP, so it keeps nothing.
using System.Collections;

namespace HTTP
{
    public sealed class Request
    {
        public Request(string method, string url, Hashtable data) { }
    }
}
