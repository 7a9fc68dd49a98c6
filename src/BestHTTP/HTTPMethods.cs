/*
 * HTTP verbs stored as byte values, running from Get 0 to Patch 5.
 */
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get = 0,
        Head = 1,
        Post = 2,
        Put = 3,
        Delete = 4,
        Patch = 5
    }
}
