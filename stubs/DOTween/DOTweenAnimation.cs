// Stand-in for DOTween Pro's DOTweenAnimation: the inspector-set tween of its object (set in a
// view: animationType, duration, delay, endValueFloat/endValueV3/endValueColor, easeType, loops,
// loopType, autoPlay, autoKill, isRelative), made in Awake so that Start can read "tween".
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade }

    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;

        void Awake() => CreateTween();

        void CreateTween()
        {
            Transform t = transform;
            Graphic g = GetComponent<Graphic>();
            switch (animationType)
            {
                case DOTweenAnimationType.Move: tween = t.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: tween = t.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Rotate: tween = t.DORotate(endValueV3, duration); break;
                case DOTweenAnimationType.LocalRotate: tween = t.DOLocalRotate(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: tween = t.DOScale(endValueV3 == Vector3.zero ? Vector3.one * endValueFloat : endValueV3, duration); break;
                case DOTweenAnimationType.Color: if (g != null) tween = g.DOColor(endValueColor, duration); break;
                case DOTweenAnimationType.Fade: if (g != null) tween = g.DOFade(endValueFloat, duration); break;
            }
            if (tween == null) return;
            tween.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetAutoKill(autoKill).SetRelative(isRelative).SetTarget(gameObject);
            if (!autoPlay) tween.Pause();
        }

        public override void DOPlay() { if (tween != null) tween.Play(); }
        /// <summary>
        /// fromHere is ignored in this stub; DOTween Pro uses it to restart the tween from where
        /// the object now is.
        /// </summary>
        public override void DORestart(bool fromHere = false)
        {
            if (tween == null || !tween.IsActive()) CreateTween();
            if (tween != null) tween.Restart();
        }
        void OnDestroy() { if (tween != null && tween.IsActive()) tween.Kill(); }
    }
}
