// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): ChatClient, ChatChannel, ChatState
// and IChatClientListener. The game never connects a ChatClient, so one stays unconnected:
// Subscribe and PublishMessage fail through the listener's DebugReturn as Photon Chat's do, and
// Service has no peer to service.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    /// <summary>A channel's messages as received.</summary>
    public class ChatChannel
    {
        public readonly List<object> Messages = new List<object>();
    }

    public class ChatClient
    {
        readonly IChatClientListener m_Listener;
        public readonly Dictionary<string, ChatChannel> PrivateChannels = new Dictionary<string, ChatChannel>();

        public ChatClient(IChatClientListener listener) { m_Listener = listener; }

        /// <summary>Dispatches what the connection received; without a connection there is nothing.</summary>
        public void Service() { }

        public bool Subscribe(string[] channels)
        {
            m_Listener.DebugReturn(DebugLevel.ERROR, "Subscribe called while not connected to front end server.");
            return false;
        }

        public bool PublishMessage(string channelName, object message)
        {
            m_Listener.DebugReturn(DebugLevel.ERROR, "PublishMessage called while not connected to front end server.");
            return false;
        }
    }
}
