/*
 * Callback that receives a ConnectionBase when that connection has been recycled.
 */
namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
