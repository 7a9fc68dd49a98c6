using UnityEngine;

/// <summary>
/// The tips shown while matching (Resources/Config/MatchTip).
/// </summary>
public class MatchTip : ScriptableObject
{
    public string[] Tips;
}
