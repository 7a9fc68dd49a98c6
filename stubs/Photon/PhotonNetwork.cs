// Stand-in for PUN 1.x's PhotonNetwork (global namespace) and the small types around it:
// ServerSettings (Resources "PhotonServerSettings"), ClientState, DisconnectCause,
// RaiseEventOptions and the Extensions class. Connecting, rooms, events and instantiation go
// through the NetworkingPeer and its connection to the servers' stand-in; operations that need
// the master server or a room fail as PUN's do (an error or warning and false or null) while the
// client is not there.
using System;
using ExitGames.Client.Photon;
using UnityEngine;

public enum ClientState
{
    Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver, ConnectingToGameserver,
    ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver, ConnectingToMasterserver,
    QueuedComingFromGameserver, Disconnecting, Disconnected, ConnectedToMaster
}

public enum DisconnectCause { ExceptionOnConnect = 1023, DisconnectByServer = 2041 }

/// <summary>Receivers and caching of a raised event; the game passes none (null: the room's other players).</summary>
public class RaiseEventOptions { }

/// <summary>The PhotonServerSettings asset.</summary>
public class ServerSettings : ScriptableObject
{
    public ConnectionProtocol Protocol = ConnectionProtocol.Udp;
}

public static class PhotonNetwork
{
    public const int MAX_VIEW_IDS = 1000;
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>Called with each event raised in the room (by other players or the server).</summary>
    public static EventCallback OnEventCall;

    public static ServerSettings PhotonServerSettings = LoadSettings();
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer(PhotonServerSettings.Protocol);

    static int s_SendInterval = 50, s_SendIntervalOnSerialize = 100;

    static ServerSettings LoadSettings()
    {
        ServerSettings settings = Resources.Load<ServerSettings>("PhotonServerSettings");
        if (settings != null) return settings;
        Debug.LogWarning("PhotonServerSettings not found in Resources; using the default settings.");
        return ScriptableObject.CreateInstance<ServerSettings>();
    }

    // ---- state ----
    public static ClientState connectionStateDetailed => networkingPeer.State;
    public static string ServerAddress => networkingPeer.ServerAddress ?? "<not connected>";
    public static bool inRoom => networkingPeer.State == ClientState.Joined;
    public static Room room => networkingPeer.CurrentRoom;
    public static PhotonPlayer player => networkingPeer.LocalPlayer;
    public static bool isMasterClient => networkingPeer.mMasterClientId == player.ID;
    public static int countOfPlayers => networkingPeer.PlayersInRoomsCount + networkingPeer.PlayersOnMasterCount;

    /// <summary>The room's players by actor number.</summary>
    public static PhotonPlayer[] playerList
    {
        get
        {
            PhotonPlayer[] list = new PhotonPlayer[networkingPeer.mActors.Count];
            networkingPeer.mActors.Values.CopyTo(list, 0);
            Array.Sort(list, (a, b) => a.ID.CompareTo(b.ID));
            return list;
        }
    }

    /// <summary>The server's time in seconds (0 while it is not known: before connecting).</summary>
    public static double time => (uint)networkingPeer.ServerTimeInMilliSeconds / 1000.0;

    public static int GetPing() => networkingPeer.RoundTripTime;

    // ---- settings ----
    public static int sendRate
    {
        get => 1000 / s_SendInterval;
        set
        {
            s_SendInterval = 1000 / value;
            if (value < sendRateOnSerialize) sendRateOnSerialize = value;
        }
    }

    public static int sendRateOnSerialize
    {
        get => 1000 / s_SendIntervalOnSerialize;
        set
        {
            if (value > sendRate)
            {
                Debug.LogError("Error: Can not set the OnSerialize rate higher than the overall SendRate.");
                value = sendRate;
            }
            s_SendIntervalOnSerialize = 1000 / value;
        }
    }

    public static int QuickResends
    {
        get => networkingPeer.QuickResendAttempts;
        set => networkingPeer.QuickResendAttempts = (byte)Math.Max(0, Math.Min(value, 3));
    }

    public static bool SwitchToProtocol(ConnectionProtocol cp)
    {
        networkingPeer.TransportProtocol = cp;
        return true;
    }

    // ---- connection ----
    public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
    {
        if (networkingPeer.State != ClientState.PeerCreated && networkingPeer.State != ClientState.Disconnected)
        {
            Debug.LogWarning("ConnectToMaster() failed. Can only connect while in state 'Disconnected'. Current state: " + networkingPeer.State);
            return false;
        }
        // appID and gameVersion are ignored in this stub. PUN sends them to the server to
        // authenticate the client and to keep players of different game versions apart.
        return networkingPeer.Connect(port == 0 ? masterServerAddress : masterServerAddress + ":" + port);
    }

    public static void Disconnect() => networkingPeer.Disconnect();

    // ---- rooms ----
    static bool OnMasterServer(string operation)
    {
        if (networkingPeer.State == ClientState.ConnectedToMaster || networkingPeer.State == ClientState.JoinedLobby) return true;
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        => JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, null, null, null);

    /// <summary>matchingType is the game's MatchmakingMode, which this assembly cannot see: any enum is taken.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, Enum matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        if (!OnMasterServer("JoinRandomRoom")) return false;
        networkingPeer.State = ClientState.Joining;
        // expectedUsers is ignored in this stub. PUN passes it to the server to block slots for
        // those users.
        return networkingPeer.Send("joinRandom", expectedCustomRoomProperties ?? new Hashtable(), expectedMaxPlayers,
            matchingType == null ? 0 : Convert.ToInt32(matchingType), typedLobby?.Name ?? "", typedLobby?.Type ?? 0, sqlLobbyFilter);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!OnMasterServer("CreateRoom")) return false;
        if (roomOptions == null) roomOptions = new RoomOptions();
        networkingPeer.State = ClientState.Joining;
        return networkingPeer.Send("create", roomName, roomOptions.customRoomProperties ?? new Hashtable(), roomOptions.customRoomPropertiesForLobby ?? new string[0],
            roomOptions.maxPlayers, typedLobby?.Name ?? "", typedLobby?.Type ?? 0);
    }

    public static bool LeaveRoom()
    {
        if (room == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + connectionStateDetailed);
            return false;
        }
        if (networkingPeer.State != ClientState.Joined)
        {
            Debug.LogWarning("Not sending leave operation. State is not 'Joined': " + networkingPeer.State);
            return false;
        }
        networkingPeer.State = ClientState.Leaving;
        return networkingPeer.Send("leave");
    }

    // ---- events and objects ----
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom || eventCode >= 200)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
            return false;
        }
        // sendReliable and options are ignored in this stub, and every event goes out as one
        // message on the WebSocket. PUN sends unreliably when sendReliable is false, and it uses
        // the options for receivers, caching and interest groups.
        return networkingPeer.Send("event", eventCode, eventContent);
    }

    /// <summary>Instantiates a Resources prefab carrying a PhotonView as a scene object of the room (master client only).</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should only call this inside a room. PhotonNetwork.connectionStateDetailed: " + connectionStateDetailed);
            return null;
        }
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        // group is ignored in this stub. In PUN it is the interest group the instantiation is sent
        // in.
        return networkingPeer.InstantiateSceneObject(prefabName, position, rotation, data);
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView != null) networkingPeer.RemoveInstantiatedGO(targetView.gameObject, !inRoom);
        else Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
    }

    public static void Destroy(GameObject targetGo) => networkingPeer.RemoveInstantiatedGO(targetGo, !inRoom);
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();

    public static bool Contains(this int[] target, int nr)
    {
        if (target == null) return false;
        foreach (int n in target) if (n == nr) return true;
        return false;
    }
}
