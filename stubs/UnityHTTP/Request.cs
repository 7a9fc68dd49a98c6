// Stand-in for UnityHTTP's HTTP.Request. The game only constructs one and discards it
// (HttpHelper.cs SignUp) before sending the same data through BestHTTP, so it only keeps what it
// was given.
using System.Collections;

namespace HTTP
{
    public sealed class Request
    {
        public string method;
        public string url;
        public Hashtable data;

        public Request(string method, string url, Hashtable data)
        {
            this.method = method;
            this.url = url;
            this.data = data;
        }
    }
}
