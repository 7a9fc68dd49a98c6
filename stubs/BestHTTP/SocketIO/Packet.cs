// Stand-in for BestHTTP.SocketIO.Packet: what a handler is told about the message it runs for.
// Payload is the message's JSON argument list as text ("[]" for the events the socket raises).
namespace BestHTTP.SocketIO
{
    public sealed class Packet
    {
        public string Namespace { get; private set; }
        public string EventName { get; private set; }
        public string Payload { get; private set; }

        internal Packet(string nsp, string eventName, string payload)
        {
            Namespace = nsp;
            EventName = eventName;
            Payload = payload;
        }
    }
}
