// Stand-in for PUN 1.x's NetworkingPeer, the client state behind PhotonNetwork: the state, the
// actors and room, the registered PhotonViews and their scene view ids, instantiation from a
// Resources prefab with OnPhotonInstantiate, network-removal, [PunRPC] dispatch by method name
// and argument types, and SendMonoMessage (a callback sent by name to every active GameObject
// with a MonoBehaviour, private methods too). The connection is a WebSocket to the servers'
// stand-in at the address and port given to ConnectToMaster; each message is an object[] in the
// Codec's encoding, { operation, arguments... }. What arrives is handled on the main thread, in
// the order it came, and turned into PUN's callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

public class NetworkingPeer : PhotonPeer
{
    public readonly Dictionary<int, PhotonPlayer> mActors = new Dictionary<int, PhotonPlayer>();
    internal readonly PhotonPlayer LocalPlayer = new PhotonPlayer(true, -1);
    internal int mMasterClientId;
    internal Room CurrentRoom;
    internal ClientState State = ClientState.PeerCreated;
    // The application's statistics the master server sends (players on it and in rooms).
    internal int PlayersOnMasterCount, PlayersInRoomsCount;

    readonly Dictionary<int, PhotonView> m_PhotonViews = new Dictionary<int, PhotonView>();
    readonly Dictionary<int, object[]> m_InstantiationData = new Dictionary<int, object[]>();
    int m_LastUsedSceneSubId;
    static readonly Dictionary<Type, List<MethodInfo>> s_RpcMethods = new Dictionary<Type, List<MethodInfo>>();

    internal NetworkingPeer(ConnectionProtocol protocol) { TransportProtocol = protocol; }

    // ---- connection ----
    ClientWebSocket m_Socket;
    readonly object m_SendLock = new object();
    Timer m_PingTimer;
    GameObject m_Handler;

    internal bool Connect(string serverAddress)
    {
        ServerAddress = serverAddress;
        State = ClientState.ConnectingToMasterserver;
        if (m_Handler == null)
        {
            m_Handler = new GameObject("PhotonMono") { hideFlags = HideFlags.HideInHierarchy };
            m_Handler.AddComponent<PhotonHandler>();
            Object.DontDestroyOnLoad(m_Handler);
        }
        ClientWebSocket ws = new ClientWebSocket();
        ws.Options.Proxy = null;
        m_Socket = ws;
        Task.Run(() => Run(ws));
        return true;
    }

    async Task Run(ClientWebSocket ws)
    {
        try
        {
            await ws.ConnectAsync(new Uri("ws://" + ServerAddress + "/"), CancellationToken.None);
        }
        catch (Exception)
        {
            Engine.Post(() => { if (ws == m_Socket) ConnectFailed(); });
            return;
        }
        byte[] buffer = new byte[64 * 1024];
        try
        {
            while (true)
            {
                object[] message = await Codec.Receive(ws, buffer) ?? throw new WebSocketException("closed");
                Engine.Post(() => { if (ws == m_Socket) Dispatch(message); });
            }
        }
        catch (Exception)
        {
            Engine.Post(() => { if (ws == m_Socket) ConnectionLost(); });
        }
    }

    /// <summary>Sends one message to the server (false when there is no connection).</summary>
    internal bool Send(params object[] message)
    {
        byte[] data = Codec.Serialize(message);
        lock (m_SendLock)
        {
            ClientWebSocket ws = m_Socket;
            if (ws == null || ws.State != WebSocketState.Open) return false;
            try { ws.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult(); }
            catch (Exception) { return false; }
        }
        return true;
    }

    void ConnectFailed()
    {
        if (State != ClientState.ConnectingToMasterserver) return;
        Debug.LogWarning(DisconnectCause.ExceptionOnConnect + " while connecting to: " + ServerAddress + ". Check if the server is available.");
        CloseSocket();
        State = ClientState.Disconnected;
        SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
        SendMonoMessage("OnDisconnectedFromPhoton", null);
    }

    /// <summary>The server closed the connection or it broke: PUN's OnConnectionFail, then the disconnect.</summary>
    void ConnectionLost()
    {
        if (State == ClientState.ConnectingToMasterserver) { ConnectFailed(); return; }
        Debug.LogWarning("Connection to " + ServerAddress + " lost: " + DisconnectCause.DisconnectByServer);
        LeftRoomCleanup();
        CloseSocket();
        State = ClientState.Disconnected;
        SendMonoMessage("OnConnectionFail", DisconnectCause.DisconnectByServer);
        SendMonoMessage("OnDisconnectedFromPhoton", null);
    }

    void CloseSocket()
    {
        m_PingTimer?.Dispose();
        m_PingTimer = null;
        ClientWebSocket ws = m_Socket;
        m_Socket = null;
        if (ws != null && ws.State == WebSocketState.Open)
            ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).ContinueWith(t => ws.Dispose());
    }

    internal void Disconnect()
    {
        if (State == ClientState.PeerCreated || State == ClientState.Disconnected)
        {
            Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + State);
            return;
        }
        if (State == ClientState.Disconnecting) return;
        State = ClientState.Disconnecting;
        CloseSocket();
        Engine.Post(() =>
        {
            State = ClientState.Disconnected;
            LeftRoomCleanup();
            SendMonoMessage("OnDisconnectedFromPhoton", null);
        });
    }

    void LeftRoomCleanup()
    {
        CurrentRoom = null;
        mActors.Clear();
        mMasterClientId = 0;
        LocalPlayer.ID = -1;
    }

    // ---- what the server sends ----
    void Dispatch(object[] m)
    {
        switch ((string)m[0])
        {
            case "welcome":
                SetServerTime((int)m[1], 0);
                PlayersOnMasterCount = (int)m[2]; PlayersInRoomsCount = (int)m[3];
                State = ClientState.ConnectedToMaster;
                m_PingTimer = new Timer(_ => Send("ping", Environment.TickCount), null, 1000, 1000);
                SendMonoMessage("OnConnectedToMaster", null);
                break;
            case "pong":
                // RoundTripTime here is only the latest sample from the once-a-second ping that
                // the welcome message starts. Photon's own peer keeps a smoothed average instead.
                RoundTripTime = Environment.TickCount - (int)m[1];
                SetServerTime((int)m[2], RoundTripTime);
                PlayersOnMasterCount = (int)m[3]; PlayersInRoomsCount = (int)m[4];
                break;
            case "joinFailed":
                State = ClientState.ConnectedToMaster;
                SendMonoMessage((string)m[1] == "create" ? "OnPhotonCreateRoomFailed" : "OnPhotonRandomJoinFailed", new object[] { (short)(int)m[2], m[3] });
                break;
            case "joined":
                {
                    CurrentRoom = new Room((string)m[2], new RoomOptions { customRoomProperties = (Hashtable)m[3], customRoomPropertiesForLobby = (string[])m[4], maxPlayers = (byte)m[5] });
                    CurrentRoom.SetOptionsLocally((bool)m[6], (byte)m[5]);
                    LocalPlayer.ID = (int)m[7];
                    mMasterClientId = (int)m[8];
                    mActors.Clear();
                    foreach (int actor in (int[])m[9]) mActors[actor] = actor == LocalPlayer.ID ? LocalPlayer : new PhotonPlayer(false, actor);
                    State = ClientState.Joined;
                    if ((bool)m[1]) SendMonoMessage("OnCreatedRoom", null);
                    SendMonoMessage("OnJoinedRoom", null);
                    break;
                }
            case "left":
                LeftRoomCleanup();
                State = ClientState.ConnectedToMaster;
                SendMonoMessage("OnLeftRoom", null);
                // As PUN, the client is back on the master server.
                SendMonoMessage("OnConnectedToMaster", null);
                break;
            case "playerJoined":
                {
                    PhotonPlayer p = new PhotonPlayer(false, (int)m[1]);
                    mActors[p.ID] = p;
                    SendMonoMessage("OnPhotonPlayerConnected", p);
                    break;
                }
            case "playerLeft":
                {
                    mActors.TryGetValue((int)m[1], out PhotonPlayer p);
                    mActors.Remove((int)m[1]);
                    int master = (int)m[2];
                    if (master != mMasterClientId)
                    {
                        mMasterClientId = master;
                        mActors.TryGetValue(master, out PhotonPlayer newMaster);
                        SendMonoMessage("OnMasterClientSwitched", newMaster);
                    }
                    if (p != null) SendMonoMessage("OnPhotonPlayerDisconnected", p);
                    break;
                }
            case "event":
                PhotonNetwork.OnEventCall?.Invoke((byte)m[1], m[2], (int)m[3]);
                break;
            case "props":
                if (CurrentRoom != null) CurrentRoom.MergeFromServer((Hashtable)m[1]);
                break;
            case "roomOpts":
                CurrentRoom?.SetOptionsLocally((bool)m[1], (byte)m[2]);
                break;
            case "rpc":
                if (m_PhotonViews.TryGetValue((int)m[1], out PhotonView rpcView) && rpcView != null)
                    ExecuteRpc(rpcView, (string)m[2], (object[])m[3], Player((int)m[4]));
                else Debug.LogWarning("Received RPC \"" + m[2] + "\" for viewID " + m[1] + " but this PhotonView does not exist!");
                break;
            case "inst":
                {
                    GameObject prefab = Resources.Load<GameObject>((string)m[1]);
                    if (prefab == null) { Debug.LogError("PhotonNetwork error: Could not Instantiate the prefab [" + m[1] + "]."); break; }
                    DoInstantiate(prefab, prefab.GetComponentsInChildren<PhotonView>(true), (Vector3)m[2], (Quaternion)m[3], (int[])m[4], (object[])m[5], Player((int)m[6]), (int)m[7]);
                    break;
                }
            case "destroy":
                if (m_PhotonViews.TryGetValue((int)m[1], out PhotonView gone) && gone != null) RemoveInstantiatedGO(gone.gameObject, true);
                break;
            case "serialize":
                {
                    PhotonPlayer sender = Player((int)m[1]);
                    object[] updates = (object[])m[2];
                    for (int i = 0; i + 1 < updates.Length; i += 2)
                        if (m_PhotonViews.TryGetValue((int)updates[i], out PhotonView view) && view != null)
                            view.Serialize(new PhotonStream(false, (object[])updates[i + 1]), new PhotonMessageInfo(sender, ServerTimeInMilliSeconds, view));
                    break;
                }
        }
    }

    void SetServerTime(int serverTime, int roundTrip)
    {
        m_ServerTimeOffset = serverTime + roundTrip / 2 - Environment.TickCount;
        m_ServerTimeKnown = true;
    }

    PhotonPlayer Player(int actor) => mActors.TryGetValue(actor, out PhotonPlayer p) ? p : new PhotonPlayer(false, actor);

    // ---- view streams ----
    float m_NextSerialize;

    /// <summary>Each frame: at the OnSerialize send rate, the observed views this client controls write their streams, sent in one message.</summary>
    internal void RunViewUpdate()
    {
        if (State != ClientState.Joined || mActors.Count < 2 || Time.realtimeSinceStartup < m_NextSerialize) return;
        m_NextSerialize = Time.realtimeSinceStartup + 1f / PhotonNetwork.sendRateOnSerialize;
        List<object> updates = new List<object>();
        foreach (PhotonView view in new List<PhotonView>(m_PhotonViews.Values))
        {
            if (view == null || !view.isMine || !view.isActiveAndEnabled) continue;
            PhotonStream stream = new PhotonStream(true, null);
            view.Serialize(stream, new PhotonMessageInfo(LocalPlayer, ServerTimeInMilliSeconds, view));
            if (stream.Count == 0) continue;
            updates.Add(view.viewID);
            updates.Add(stream.ToArray());
        }
        if (updates.Count > 0) Send("serialize", updates.ToArray());
    }

    /// <summary>PUN's SendMonoMessage: the callback by name to every active GameObject that has an enabled MonoBehaviour.</summary>
    internal static void SendMonoMessage(string methodName, object parameter)
    {
        HashSet<GameObject> seen = new HashSet<GameObject>();
        List<GameObject> targets = new List<GameObject>();
        // This stub always searches every MonoBehaviour in the scene. PUN searches only
        // PhotonNetwork.SendMonoMessageTargets when the game has set them, and this stub does not
        // offer them.
        foreach (Object o in Engine.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
        {
            GameObject go = ((Component)o).gameObject;
            if (seen.Add(go)) targets.Add(go);
        }
        foreach (GameObject go in targets)
            if (go != null) go.SendMessage(methodName, parameter);
    }

    // ---- views ----
    internal void RegisterPhotonView(PhotonView view)
    {
        int id = view.viewID;
        if (id == 0) return;
        if (m_PhotonViews.TryGetValue(id, out PhotonView listed) && listed != null && listed != view)
        {
            Debug.LogError(string.Format("PhotonView ID duplicate found: {0}. New: {1} old: {2}. Maybe one wasn't destroyed on scene load?! Check for 'DontDestroyOnLoad'. Destroying old entry, adding new.", id, view, listed));
            RemoveInstantiatedGO(listed.gameObject, true);
        }
        m_PhotonViews[id] = view;
    }

    internal void LocalCleanPhotonView(PhotonView view)
    {
        if (m_PhotonViews.TryGetValue(view.viewID, out PhotonView listed) && ReferenceEquals(listed, view)) m_PhotonViews.Remove(view.viewID);
    }

    internal object[] FetchInstantiationData(int instantiationId)
    {
        if (instantiationId == 0) return null;
        m_InstantiationData.TryGetValue(instantiationId, out object[] data);
        return data;
    }

    /// <summary>A free scene view id (owner 0), after the last one given out.</summary>
    int AllocateSceneViewID()
    {
        for (int i = 1; i < PhotonNetwork.MAX_VIEW_IDS; i++)
        {
            int subId = (m_LastUsedSceneSubId + i) % PhotonNetwork.MAX_VIEW_IDS;
            if (subId == 0 || m_PhotonViews.ContainsKey(subId)) continue;
            m_LastUsedSceneSubId = subId;
            return subId;
        }
        throw new Exception("AllocateViewID() failed. Room (user 0) is out of 'scene' viewIDs. It seems all available are in use.");
    }

    // ---- instantiation and removal ----
    internal GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, object[] data)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        if (prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab:" + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        PhotonView[] blueprint = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] viewIDs = new int[blueprint.Length];
        for (int i = 0; i < viewIDs.Length; i++) viewIDs[i] = AllocateSceneViewID();
        Send("inst", prefabName, position, rotation, viewIDs, data, ServerTimeInMilliSeconds);
        return DoInstantiate(prefab, blueprint, position, rotation, viewIDs, data, LocalPlayer, ServerTimeInMilliSeconds);
    }

    GameObject DoInstantiate(GameObject prefab, PhotonView[] blueprint, Vector3 position, Quaternion rotation, int[] viewIDs, object[] data, PhotonPlayer creator, int serverTime)
    {
        // As in PUN, the ids are set on the prefab's views for the clone to copy and reset after;
        // the clone's views fetch the data in Awake, which runs inside Instantiate.
        int instantiationId = viewIDs[0];
        for (int i = 0; i < blueprint.Length; i++)
        {
            blueprint[i].viewID = viewIDs[i];
            blueprint[i].instantiationId = instantiationId;
        }
        m_InstantiationData[instantiationId] = data;
        GameObject go;
        try
        {
            go = (GameObject)Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            foreach (PhotonView view in blueprint) { view.viewID = 0; view.instantiationId = 0; }
            m_InstantiationData.Remove(instantiationId);
        }
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(creator, serverTime, null));
        return go;
    }

    /// <summary>Destroys the object and unregisters its views; unless localOnly, only its owner (or the master for a scene object) may.</summary>
    internal void RemoveInstantiatedGO(GameObject go, bool localOnly)
    {
        if (go == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + go);
            return;
        }
        PhotonView viewZero = views[0];
        if (!localOnly)
        {
            if (!viewZero.isMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + viewZero);
                return;
            }
            if (viewZero.instantiationId < 1)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + viewZero + ". Not Destroying GameObject or PhotonViews!");
                return;
            }
            // This stub's client sends only this one message. PUN's client also asks the server to
            // remove the instantiation event and each view's buffered RPCs from the room's cache.
            Send("destroy", viewZero.viewID);
        }
        for (int i = views.Length - 1; i >= 0; i--) LocalCleanPhotonView(views[i]);
        Object.Destroy(go);
    }

    // ---- RPCs ----
    /// <summary>Calls the [PunRPC] methods of that name whose parameters fit the arguments (a trailing PhotonMessageInfo is added) on the view's MonoBehaviours.</summary>
    internal void ExecuteRpc(PhotonView view, string methodName, object[] parameters, PhotonPlayer sender)
    {
        if (parameters == null) parameters = new object[0];
        Type[] argTypes = Array.ConvertAll(parameters, p => p?.GetType());
        int receivers = 0, found = 0;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo m in RpcMethods(mb.GetType()))
            {
                if (m.Name != methodName) continue;
                found++;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == argTypes.Length)
                {
                    if (TypesMatch(ps, argTypes)) args = parameters;
                }
                else if (ps.Length == argTypes.Length + 1)
                {
                    if (TypesMatch(ps, argTypes) && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                    {
                        args = new object[parameters.Length + 1];
                        parameters.CopyTo(args, 0);
                        args[parameters.Length] = new PhotonMessageInfo(sender, ServerTimeInMilliSeconds, view);
                    }
                }
                else if (ps.Length == 1 && ps[0].ParameterType.IsArray) args = new object[] { parameters };
                if (args == null) continue;
                receivers++;
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
        if (receivers == 1) return;
        string argsString = string.Join(", ", Array.ConvertAll(argTypes, t => t == null ? "null" : t.Name));
        if (found == 0)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + argsString);
        else if (receivers == 0)
            Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + argTypes.Length + " argument(s): " + argsString);
        else
            Debug.LogError("PhotonView with ID " + view.viewID + " has " + receivers + " methods \"" + methodName + "\" that takes " + argTypes.Length + " argument(s): " + argsString + ". Should be just one?");
    }

    static List<MethodInfo> RpcMethods(Type type)
    {
        if (s_RpcMethods.TryGetValue(type, out List<MethodInfo> list)) return list;
        list = new List<MethodInfo>();
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if (m.IsDefined(typeof(PunRPC), false)) list.Add(m);
        s_RpcMethods[type] = list;
        return list;
    }

    // An argument fits a parameter of its type or a base type, or an enum parameter of its underlying type.
    static bool TypesMatch(ParameterInfo[] ps, Type[] argTypes)
    {
        for (int i = 0; i < argTypes.Length; i++)
        {
            Type p = ps[i].ParameterType, a = argTypes[i];
            if (a != null && !p.IsAssignableFrom(a) && !(p.IsEnum && Enum.GetUnderlyingType(p).IsAssignableFrom(a))) return false;
        }
        return true;
    }
}
