/*
 * Protocols known to the HTTP layer, with Unknown as the zero default.
 */
namespace BestHTTP
{
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }
}
