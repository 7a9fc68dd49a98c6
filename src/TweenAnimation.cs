/*
 * DOTween wrappers that start a local move, world move or scale tween with an ease defaulting to
 * OutQuad and attach an optional completion callback; the tween is not returned, so callers cannot
 * stop it.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class TweenAnimation
{
  /// <param name="tf"> LocalPosition Change </param>
  public static void LocalMoveTo(Transform tf, Vector3 targetPos, float time, Ease easeType = Ease.OutQuad, Action callback = null)
  {
    var tweener = tf.DOLocalMove(targetPos, time);
    tweener.SetEase(easeType);
    if (callback != null)
    {
      tweener.OnComplete(() =>
      {
        callback();
      });
    }
  }

  /// <param name="tf"> Position Change </param>
  public static void MoveTo(Transform tf, Vector3 targetPos, float time, Ease easeType = Ease.OutQuad, Action callback = null)
  {
    var tweener = tf.DOMove(targetPos, time);
    tweener.SetEase(easeType);
    if (callback != null)
    {
      tweener.OnComplete(() =>
      {
        callback();
      });
    }
  }

  public static void ScaleTo(Transform tf, float targetScale, float time, Ease easeType = Ease.OutQuad, Action callback = null)
  {
    // The single float is applied to all three axes.
    var tweener = tf.DOScale(targetScale, time);
    tweener.SetEase(easeType);
    if (callback != null)
    {
      tweener.OnComplete(() =>
      {
        callback();
      });
    }
  }

}
