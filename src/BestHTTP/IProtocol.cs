/*
 * Protocol handler contract: process its pending events and report whether it is closed.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        void HandleEvents();

        bool IsClosed { get; }
    }
}
