// Stand-in for the namespace BestHTTP.Cookies, which the game's src/BestHTTP/ files only `using`.
// A namespace exists only through a type in it: Cookie, which nothing here keeps (HttpClient
// handles no cookies for the game, which sends none).
namespace BestHTTP.Cookies
{
    public sealed class Cookie
    {
    }
}
