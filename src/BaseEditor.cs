using UnityEngine;

/// <summary>
/// The bases, on the LevelOne scene object "Editor". MapManager sets them from the map file and
/// HomeManager places the bases at leftPos and rightPos.
/// </summary>
public class BaseEditor : MonoBehaviour
{
    public float health;
    public Vector3 leftPos;
    public Vector3 rightPos;
}
