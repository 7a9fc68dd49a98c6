using UnityEngine;

/// <summary>
/// Designer settings for soldiers, on the LevelOne scene object "Editor" (Manager.initConfig). The
/// soldiers' values come from the card tables, so it carries none that the game reads.
/// </summary>
public class SoldierEditor : MonoBehaviour
{
}
