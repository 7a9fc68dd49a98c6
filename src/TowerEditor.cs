using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The towers of both sides, on the LevelOne scene object "Editor". MapManager fills the lists from
/// the map file and TowerManager builds them.
/// </summary>
public class TowerEditor : MonoBehaviour
{
    public List<Tower> leftTowers = new List<Tower>();
    public List<Tower> rightTowers = new List<Tower>();
}
