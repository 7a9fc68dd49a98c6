// Stand-in for BestHTTP.SocketIO.Events: the handler and acknowledgement callback types.
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
