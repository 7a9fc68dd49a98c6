// Stand-in for BestHTTP's ConnectionBase, the type that the game's own
// src/BestHTTP/HTTPConnectionRecycledDelegate.cs names. Nothing here pools connections (HttpClient
// does), so it holds nothing; it is public because that delegate lives in another assembly.
namespace BestHTTP
{
    public abstract class ConnectionBase
    {
    }
}
