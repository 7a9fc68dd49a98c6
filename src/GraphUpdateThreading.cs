/// <summary>
/// Where graph updates run: the Unity thread, a separate thread, or separate with Unity-thread
/// init.
/// </summary>
public enum GraphUpdateThreading
{
    UnityThread = 0x0,
    SeparateThread = 0x1,
    SeparateAndUnityInit = 0x2
}
