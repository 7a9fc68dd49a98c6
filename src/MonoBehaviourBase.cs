using UnityEngine;

/// <summary>
/// The base of the framework's managers and windows.
/// </summary>
public class MonoBehaviourBase : MonoBehaviour
{
}
