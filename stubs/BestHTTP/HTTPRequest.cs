// Stand-in for BestHTTP's HTTPRequest: the request runs over System.Net.Http.HttpClient (with the
// default proxy settings, so HTTP_PROXY is followed) in the background, and the callback is run on
// the main thread through StandIn.Engine.Post, with a null response on a transport failure, as
// BestHTTP does. HTTPMethods and OnRequestFinishedDelegate are declared by the game's own
// src/BestHTTP/, an assembly this one cannot see: the method is taken as an Enum (read by name)
// and the callback as a delegate of the same shape.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public sealed class HTTPRequest
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();

        readonly Uri m_Uri;
        /// <summary>A value of BestHTTP.HTTPMethods; null means Get.</summary>
        public Enum MethodType { get; set; }
        public byte[] RawData { get; set; }
        public Action<HTTPRequest, HTTPResponse> Callback { get; set; }

        public HTTPRequest(Uri uri, Action<HTTPRequest, HTTPResponse> callback) : this(uri, null, callback) { }
        public HTTPRequest(Uri uri, Enum methodType) : this(uri, methodType, null) { }
        public HTTPRequest(Uri uri, Enum methodType, Action<HTTPRequest, HTTPResponse> callback)
        {
            m_Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void AddHeader(string name, string value) => m_Headers.Add(new KeyValuePair<string, string>(name, value));

        public HTTPRequest Send()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType == null ? "GET" : MethodType.ToString().ToUpperInvariant()), m_Uri);
            if (RawData != null) message.Content = new ByteArrayContent(RawData);
            foreach (KeyValuePair<string, string> h in m_Headers)
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (HttpResponseMessage reply = await s_Client.SendAsync(message))
                        response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, await reply.Content.ReadAsByteArrayAsync());
                }
                catch (Exception e)
                {
                    Debug.LogWarning("HTTPRequest " + message.Method + " " + m_Uri + " failed: " + e.Message);
                }
                finally { message.Dispose(); }
                StandIn.Engine.Post(() => Callback?.Invoke(this, response));
            });
            return this;
        }
    }
}
