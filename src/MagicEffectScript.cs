using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves a magic effect that starts at MapBG's origin (MeteoriteFall) onto the point where the
/// card was played.
/// </summary>
public class MagicEffectScript : MonoBehaviour
{
    /// <summary>
    /// Where the card was played, in MapBG's space (set right after AddComponent).
    /// </summary>
    public Vector3 targetPos;
    public float moveTime = 0.5f;

    void Start()
    {
        // Start runs after the caller has set targetPos and parented the effect under MapBG.
        transform.DOLocalMove(targetPos, moveTime);
    }
}
