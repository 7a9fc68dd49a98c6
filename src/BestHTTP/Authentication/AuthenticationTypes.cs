/*
 * HTTP authentication schemes, with Unknown as the zero default before Basic and Digest.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
