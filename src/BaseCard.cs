/*
 * Base card whose virtual DoAnimation does nothing unless a subclass overrides it.
 */
using UnityEngine;

using DG.Tweening;

public class BaseCard : MonoBehaviour
{
    public virtual void DoAnimation(System.Action callback = null)
    {

    }
}
