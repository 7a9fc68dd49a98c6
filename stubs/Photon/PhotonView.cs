// Stand-in for PUN 1.x's networked-object types: Photon.MonoBehaviour (photonView),
// Photon.PunBehaviour (the overridable callbacks that PhotonNetwork sends by name to every
// MonoBehaviour), PhotonView (viewID, isMine, instantiationData, RPC by method name to the
// [PunRPC] methods of its GameObject's MonoBehaviours on the targets' clients, the stream of its
// GameObject's OnPhotonSerializeView methods), PhotonStream, PhotonMessageInfo, PunRPC,
// PhotonTargets and PhotonHandler (the hidden object whose Update sends the streams).
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        PhotonView m_PhotonView;

        /// <summary>The PhotonView on this GameObject (looked up once).</summary>
        public PhotonView photonView
        {
            get
            {
                if (m_PhotonView == null) m_PhotonView = PhotonView.Get(this);
                return m_PhotonView;
            }
        }
    }

    /// <summary>PUN's callbacks as virtual methods; PhotonNetwork sends them by name to every MonoBehaviour.</summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
        public virtual void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
        public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) { }
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

/// <summary>Marks a method that PhotonView.RPC may call by name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

/// <summary>Who sent an RPC, instantiation or view update, and when (server time).</summary>
public struct PhotonMessageInfo
{
    readonly int m_TimeInt;
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
    {
        sender = player;
        m_TimeInt = timestamp;
        photonView = view;
    }
}

/// <summary>The values an observed component writes (isWriting) or reads back in the same order.</summary>
public class PhotonStream
{
    readonly bool m_Write;
    readonly List<object> m_WriteData;
    readonly object[] m_ReadData;
    int m_CurrentItem;

    public PhotonStream(bool write, object[] incomingData)
    {
        m_Write = write;
        if (write) m_WriteData = new List<object>();
        else m_ReadData = incomingData;
    }

    public bool isWriting => m_Write;

    public void SendNext(object obj)
    {
        if (!m_Write) { Debug.LogError("Error: you cannot write/send to this stream that you are reading!"); return; }
        m_WriteData.Add(obj);
    }

    public object ReceiveNext()
    {
        if (m_Write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
        return m_ReadData[m_CurrentItem++];
    }

    internal int Count => m_WriteData.Count;
    internal object[] ToArray() => m_WriteData.ToArray();
}

/// <summary>Runs the view streams each frame (a hidden object kept across scenes).</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    void Update() => PhotonNetwork.networkingPeer.RunViewUpdate();
}

/// <summary>
/// Identifies a networked object: viewID = ownerId * MAX_VIEW_IDS + subId (ownerId 0: a scene
/// object, which the master client controls). Registered with the NetworkingPeer once awake
/// with a non-zero id.
/// </summary>
public class PhotonView : Photon.MonoBehaviour
{
    public int ownerId;
    public int subId;
    public int instantiationId;
    bool m_DidAwake;
    object[] m_InstantiationData;

    public int viewID
    {
        get => ownerId * PhotonNetwork.MAX_VIEW_IDS + subId;
        set
        {
            // A view that woke up without an id registers once it gets one.
            bool mustRegister = m_DidAwake && viewID == 0;
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
            subId = value % PhotonNetwork.MAX_VIEW_IDS;
            if (mustRegister) PhotonNetwork.networkingPeer.RegisterPhotonView(this);
        }
    }

    /// <summary>The local player owns it, or it has no active owner and this client is the master.</summary>
    public bool isMine => ownerId == PhotonNetwork.player.ID || (!isOwnerActive && PhotonNetwork.isMasterClient);

    bool isOwnerActive => ownerId != 0 && PhotonNetwork.networkingPeer.mActors.ContainsKey(ownerId);

    /// <summary>The data passed to PhotonNetwork's instantiation of this object (null otherwise).</summary>
    public object[] instantiationData
    {
        get
        {
            if (!m_DidAwake) m_InstantiationData = PhotonNetwork.networkingPeer.FetchInstantiationData(instantiationId);
            return m_InstantiationData;
        }
    }

    public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();

    void Awake()
    {
        if (viewID != 0)
        {
            PhotonNetwork.networkingPeer.RegisterPhotonView(this);
            m_InstantiationData = PhotonNetwork.networkingPeer.FetchInstantiationData(instantiationId);
        }
        m_DidAwake = true;
    }

    void OnDestroy() => PhotonNetwork.networkingPeer.LocalCleanPhotonView(this);

    /// <summary>
    /// Calls the [PunRPC] method of that name on the targets' copies of this view: here at once
    /// for All and for MasterClient on the master, through the server for the others (and for
    /// AllViaServer, here too when it comes back). Buffered targets are not kept for later joiners.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        NetworkingPeer peer = PhotonNetwork.networkingPeer;
        bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered
            || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient;
        bool viaServer = target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer;
        if (!PhotonNetwork.inRoom)
        {
            // Outside a room, as PUN's offline mode: this client alone.
            if (here || viaServer) peer.ExecuteRpc(this, methodName, parameters, PhotonNetwork.player);
            return;
        }
        if (here) peer.ExecuteRpc(this, methodName, parameters, PhotonNetwork.player);
        if (!(target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient))
            peer.Send("rpc", viewID, methodName, parameters ?? new object[0], (byte)target);
    }

    // The GameObject's OnPhotonSerializeView methods, in component order, share one stream.
    internal void Serialize(PhotonStream stream, PhotonMessageInfo info)
    {
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && mb.isActiveAndEnabled) m.Invoke(mb, new object[] { stream, info });
        }
    }
}
