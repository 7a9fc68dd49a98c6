using System;
using UnityEngine;

/// <summary>
/// Designer settings for crystal (gold) and gas, on the LevelOne scene object "Editor". The room
/// sends the real amounts during the match; these are what a player starts with.
/// </summary>
public class GoldEditor : MonoBehaviour
{
    public long initGold = 0;
    public long initGas = 0;

    /// <summary>
    /// The number of base levels (Player.maxBaseLv); the base can be upgraded below the last one.
    /// </summary>
    public int baseUpdataCostsNum = 4;

    /// <summary>
    /// Income and upgrade price per base level, set on the scene object; a player starts with entry 0.
    /// </summary>
    public BaseUpdataCost[] baseUpdataCosts;
}

/// <summary>
/// One base level: the crystal gained per tick (gps) and the price of the upgrade to the next level.
/// </summary>
[Serializable]
public class BaseUpdataCost
{
    public long gps;
    public long cost;
}
