// Stand-in for PUN 1.x's room and player types: RoomInfo, Room (custom properties merged locally
// with OnPhotonCustomRoomPropertiesChanged sent at once as PUN does, open, maxPlayers, the
// properties listed in the lobby, ToStringFull), RoomOptions, TypedLobby and PhotonPlayer. A Room
// exists only while the client is in one; its changes are sent to the server, which hands them to
// the room's other clients.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class RoomInfo
{
    protected readonly Hashtable m_CustomProperties = new Hashtable();
    protected string m_Name;
    protected bool m_Open = true;
    protected byte m_MaxPlayers;

    public Hashtable customProperties => m_CustomProperties;

    internal virtual int PlayerCount => 0;

    public string ToStringFull()
        => string.Format("Room: '{0}' {1} {2}/{3} players.\ncustomProps: {4}", m_Name, m_Open ? "open" : "closed", PlayerCount, m_MaxPlayers, m_CustomProperties);
}

/// <summary>The room this client is in (PhotonNetwork.room).</summary>
public class Room : RoomInfo
{
    string[] m_PropertiesListedInLobby;

    internal Room(string roomName, RoomOptions options)
    {
        m_Name = roomName;
        m_MaxPlayers = options.maxPlayers;
        m_PropertiesListedInLobby = options.customRoomPropertiesForLobby;
        if (options.customRoomProperties != null) Merge(m_CustomProperties, options.customRoomProperties);
    }

    internal override int PlayerCount => PhotonNetwork.networkingPeer.mActors.Count;

    /// <summary>Whether others may join.</summary>
    public bool open
    {
        get => m_Open;
        set
        {
            m_Open = value;
            SendOptions();
        }
    }

    internal void SetOptionsLocally(bool open, byte maxPlayers) { m_Open = open; m_MaxPlayers = maxPlayers; }

    void SendOptions() => PhotonNetwork.networkingPeer.Send("roomOpts", m_Open, m_MaxPlayers, m_PropertiesListedInLobby ?? new string[0]);

    public int maxPlayers
    {
        get => m_MaxPlayers;
        set
        {
            if (value > 255)
            {
                Debug.LogWarning("Can't set Room.maxPlayers to: " + value + ". Using max value: 255.");
                value = 255;
            }
            bool changed = m_MaxPlayers != value;
            m_MaxPlayers = (byte)value;
            if (changed && PhotonNetwork.room == this) SendOptions();
        }
    }

    /// <summary>
    /// Merges the string-keyed properties into the room's (a null value removes the key) and
    /// sends OnPhotonCustomRoomPropertiesChanged at once. With expectedValues (a check-and-swap)
    /// only the server may apply them.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        Hashtable customProps = new Hashtable();
        foreach (KeyValuePair<object, object> kv in (Dictionary<object, object>)propertiesToSet)
            if (kv.Key is string) customProps[kv.Key] = kv.Value;
        if (expectedValues != null && expectedValues.Count > 0) return;
        Merge(m_CustomProperties, customProps);
        PhotonNetwork.networkingPeer.Send("props", customProps);
        NetworkingPeer.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", customProps);
    }

    /// <summary>Another client's change, as the server hands it on.</summary>
    internal void MergeFromServer(Hashtable props)
    {
        Merge(m_CustomProperties, props);
        NetworkingPeer.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", props);
    }

    public void SetPropertiesListedInLobby(string[] propsListedInLobby)
    {
        m_PropertiesListedInLobby = propsListedInLobby;
        SendOptions();
    }

    static void Merge(Hashtable target, Hashtable add)
    {
        foreach (KeyValuePair<object, object> kv in (Dictionary<object, object>)add)
        {
            if (kv.Value == null) target.Remove(kv.Key);
            else target[kv.Key] = kv.Value;
        }
    }
}

public class RoomOptions
{
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby = new string[0];
}

/// <summary>A lobby by name and type; the type is the game's LobbyType (kept as its byte value).</summary>
public class TypedLobby
{
    public string Name;
    public byte Type;

    // LobbyType is declared in the game's code, which this assembly cannot see: any enum is taken.
    public TypedLobby(string name, Enum type)
    {
        Name = name;
        Type = Convert.ToByte(type);
    }
}

/// <summary>A player in the room, by actor number (-1 for the local player outside a room).</summary>
public class PhotonPlayer
{
    public readonly bool isLocal;
    public int ID { get; internal set; }

    public PhotonPlayer(bool isLocal, int actorID)
    {
        this.isLocal = isLocal;
        ID = actorID;
    }

    public override string ToString() => string.Format("#{0:00}{1}", ID, PhotonNetwork.networkingPeer.mMasterClientId == ID ? " (master)" : "");
}
