/// <summary>
/// Callback that receives the AstarPath script instance.
/// </summary>
public delegate void OnScanDelegate(AstarPath script);
