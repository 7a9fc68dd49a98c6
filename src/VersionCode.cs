using UnityEngine;

/// <summary>
/// The client's version and, for an intranet build, the local server addresses
/// (Resources/Config/VersionCode).
/// </summary>
public class VersionCode : ScriptableObject
{
    public string versionCode;
    public int GameId;
    public bool localVersionEnable;
    public string localHttpAdress;
    public string localPhotonAdress;
    public string localSocketAdress;
}
