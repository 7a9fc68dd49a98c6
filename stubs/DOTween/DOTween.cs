// Stand-in for DOTween (DG.Tweening): tweens that really run over frames, driven by a hidden
// persistent object's Update under Time.timeScale, with the eases the game uses, delays,
// relative values, loops (Restart, Yoyo), autokill, Pause/Play/PlayForward/PlayBackwards/
// Rewind/Restart/Kill, the OnPlay/OnRewind/OnPause/OnUpdate/OnComplete callbacks, Sequence with
// Append, and the shortcuts on Transform and the UI graphics. As in DOTween, a call on a null
// or killed tween does nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Fast exists in this stub; DOTween also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, isRelative, isPlaying = true, isBackwards, active = true, started, delayComplete;
        internal bool isComplete;
        internal TweenCallback onPlay, onPause, onRewind, onUpdate, onComplete;
        public float timeScale = 1f;

        internal Tween() { }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal abstract void Startup();
        /// <summary>Applies the value for a time within one loop (0..duration), forward or backward.</summary>
        internal abstract void Apply(float loopTime, bool backwardsLoop);

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal bool TargetGone => target is Object o && o == null;

        /// <summary>Moves the tween to an absolute time over all loops (0..FullDuration) and applies it.</summary>
        internal void Goto(float fullTime)
        {
            if (!started) { started = true; Startup(); }
            if (float.IsInfinity(FullDuration)) fullTime = Math.Max(0, fullTime);
            else fullTime = Mathf.Clamp(fullTime, 0, FullDuration);
            int loop = duration <= 0 ? 0 : (int)(fullTime / duration);
            float inLoop = duration <= 0 ? 0 : fullTime - loop * duration;
            if (loops >= 0 && loop >= loops) { loop = loops - 1; inLoop = duration; }
            completedLoops = loop;
            position = inLoop;
            bool backLoop = loopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(inLoop, backLoop);
        }

        internal float Elapsed => completedLoops * duration + position;

        /// <summary>One update of dt seconds; returns false once the tween is to be removed.</summary>
        internal bool Update(float dt)
        {
            if (!active) return false;
            if (TargetGone) { active = false; return false; }
            if (!isPlaying) return true;
            dt *= timeScale;
            if (!delayComplete && !isBackwards)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return true;
                dt = elapsedDelay - delay;
                delayComplete = true;
                if (!started) Call(onPlay);
            }
            float t = Elapsed + (isBackwards ? -dt : dt);
            Goto(t);
            Call(onUpdate);
            if (!isBackwards && !float.IsInfinity(FullDuration) && t >= FullDuration)
            {
                isPlaying = false;
                if (!isComplete) { isComplete = true; Call(onComplete); }
                if (autoKill) { Kill(); return false; }
            }
            else if (isBackwards && t <= 0)
            {
                isPlaying = false;
                Call(onRewind);
            }
            return active;
        }

        internal void Kill()
        {
            if (!active) return;
            active = false;
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> m_Getter;
        readonly DOSetter<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        readonly Func<T, T, T> m_Add;
        internal T startValue, endValue, givenEnd;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            m_Getter = getter; m_Setter = setter; givenEnd = end; this.duration = duration; m_Lerp = lerp; m_Add = add;
        }
        internal override void Startup()
        {
            startValue = m_Getter();
            endValue = isRelative ? m_Add(startValue, givenEnd) : givenEnd;
        }
        internal override void Apply(float loopTime, bool backwardsLoop)
        {
            float p = duration <= 0 ? 1f : loopTime / duration;
            if (backwardsLoop) p = 1f - p;
            try { m_Setter(m_Lerp(startValue, endValue, Easing.Evaluate(ease, p))); }
            catch (Exception e) { Debug.LogException(e); active = false; }
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float start, Tween tween)> children = new List<(float, Tween)>();
        internal Sequence() { ease = Ease.Linear; }
        internal void Add(float start, Tween t)
        {
            TweenManager.Remove(t);
            t.isPlaying = true;
            children.Add((start, t));
            duration = Math.Max(duration, start + t.delay + (float.IsInfinity(t.FullDuration) ? 0 : t.FullDuration));
        }
        internal override void Startup() { }
        internal override void Apply(float loopTime, bool backwardsLoop)
        {
            float p = duration <= 0 ? 1f : loopTime / duration;
            if (backwardsLoop) p = 1f - p;
            float time = Easing.Evaluate(ease, p) * duration;
            foreach (var (start, t) in children)
            {
                float local = time - start - t.delay;
                if (local < 0 && !t.started) continue;
                bool wasComplete = t.isComplete;
                t.Goto(Math.Max(0, local));
                if (!wasComplete && local >= t.FullDuration) { t.isComplete = true; Call(t.onComplete); }
                else if (local < t.FullDuration) t.isComplete = false;
            }
        }
    }

    internal static class Easing
    {
        const float Overshoot = 1.70158f;
        internal static float Evaluate(Ease ease, float t)
        {
            t = Mathf.Clamp01(t);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float f = t - 1f; return f * f * f + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { float f = t - 1f; return 1f - f * f * f * f; }
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1 ? 1 : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack: { float f = t - 1f; return f * f * ((Overshoot + 1f) * f + Overshoot) + 1f; }
                case Ease.InOutBack:
                {
                    float s = Overshoot * 1.525f; float f = t * 2f;
                    if (f < 1) return 0.5f * (f * f * ((s + 1f) * f - s));
                    f -= 2f; return 0.5f * (f * f * ((s + 1f) * f + s) + 2f);
                }
                case Ease.OutBounce: return Bounce(t);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
                case Ease.OutElastic: return t == 0 || t == 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
                case Ease.InElastic: return t == 0 || t == 1 ? t : (float)(-Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * (2 * Math.PI) / 0.3));
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                // InOutQuart, InQuint, OutQuint, InOutQuint, InOutExpo, InOutCirc and InOutElastic
                // reach this default and move as OutQuad in this stub, while DOTween gives each
                // its own curve.
                default: return -t * (t - 2f);
            }
        }
        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }

    /// <summary>The hidden persistent object whose Update runs every tween.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => TweenManager.Update(Time.deltaTime);
    }

    internal static class TweenManager
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Driver;

        internal static void Add(Tween t)
        {
            if (s_Driver == null)
            {
                GameObject go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                Object.DontDestroyOnLoad(go);
                s_Driver = go.AddComponent<DOTweenComponent>();
            }
            s_Tweens.Add(t);
        }
        internal static void Remove(Tween t) => s_Tweens.Remove(t);

        internal static void Update(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
                if (!t.Update(dt)) s_Tweens.Remove(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active || !Equals(t.target, target)) continue;
                if (complete) t.Complete();
                t.Kill(); s_Tweens.Remove(t); n++;
            }
            return n;
        }
    }

    public static class DOTween
    {
        public static bool defaultAutoKill = true;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static Sequence Sequence()
        {
            Sequence s = new Sequence { autoKill = defaultAutoKill };
            TweenManager.Add(s);
            return s;
        }

        internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, object target)
        {
            TweenerCore<T> t = new TweenerCore<T>(getter, setter, end, duration, lerp, add) { target = target, autoKill = defaultAutoKill, ease = defaultEaseType };
            TweenManager.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t == null) return t; t.ease = ease; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t == null) return t; t.autoKill = autoKillOnCompletion; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t == null) return t; t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (t == null) return t; t.isRelative = isRelative; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { if (t == null) return t; t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t == null) return t; t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t == null) return t; t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t == null) return t; t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t == null) return t; t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t == null) return t; t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t == null) return t; t.onUpdate = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) { if (s == null || t == null) return s; s.Add(s.duration, t); return s; }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Only null is checked here, so Pause on a killed tween still clears isPlaying and calls
        /// onPause in this stub. DOTween returns without acting on an inactive tween.
        /// </summary>
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null) return t;
            if (t.isPlaying) { t.isPlaying = false; Tween.Call(t.onPause); }
            return t;
        }
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active) return t;
            if (!t.isPlaying) { t.isPlaying = true; if (t.delayComplete) Tween.Call(t.onPlay); }
            return t;
        }
        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active) return;
            t.isBackwards = false;
            if (!float.IsInfinity(t.FullDuration) && t.Elapsed >= t.FullDuration && t.started) return;
            t.Play();
        }
        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active) return;
            t.isBackwards = true;
            t.isComplete = false;
            if (t.Elapsed <= 0) return;
            t.delayComplete = true;
            t.Play();
        }
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active) return;
            bool wasAtStart = !t.started || t.Elapsed <= 0 && (!includeDelay || t.elapsedDelay <= 0);
            t.isPlaying = false;
            t.isBackwards = false;
            t.isComplete = false;
            if (t.started) t.Goto(0);
            if (includeDelay) { t.elapsedDelay = 0; t.delayComplete = t.delay <= 0; }
            if (!wasAtStart) Tween.Call(t.onRewind);
        }
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active) return;
            t.Rewind(includeDelay);
            t.isPlaying = true;
            if (t.delayComplete) Tween.Call(t.onPlay);
        }
        public static void Complete(this Tween t)
        {
            // t is not checked for null, so Complete on null throws NullReferenceException in this
            // stub, whereas DOTween returns without acting.
            if (!t.active || float.IsInfinity(t.FullDuration)) return;
            t.Goto(t.FullDuration);
            t.isPlaying = false;
            if (!t.isComplete) { t.isComplete = true; Tween.Call(t.onComplete); }
            if (t.autoKill) t.Kill(true);
        }
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && !t.isComplete && !float.IsInfinity(t.FullDuration))
            {
                t.Goto(t.FullDuration);
                t.isComplete = true;
                Tween.Call(t.onComplete);
            }
            t.Kill();
            TweenManager.Remove(t);
        }
        public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0 : includeLoops ? t.FullDuration : t.duration;
        public static bool IsActive(this Tween t) => t != null && t.active;
    }

    public static class ShortcutExtensions
    {
        static Vector3 Add(Vector3 a, Vector3 b) => a + b;
        static Tweener V3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d) => DOTween.Create(g, s, end, d, Vector3.LerpUnclamped, Add, target);
        static Tweener F(object target, DOGetter<float> g, DOSetter<float> s, float end, float d) => DOTween.Create(g, s, end, d, Mathf.LerpUnclamped, (a, b) => a + b, target);

        /// <summary>
        /// snapping is ignored by every shortcut in this stub; DOTween rounds the tweened values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => V3(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => F(t, () => t.localPosition.x, v => { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => F(t, () => t.localPosition.y, v => { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => DOScale(t, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, endValue, duration, mode, false);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, endValue, duration, mode, true);

        /// <summary>Rotates by Euler angles; Fast takes the shortest way to the end angles.</summary>
        static Tweener Rotate(Transform t, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            DOGetter<Vector3> get = () => local ? t.localEulerAngles : t.eulerAngles;
            DOSetter<Vector3> set = v => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; };
            Func<Vector3, Vector3, float, Vector3> lerp = (a, b, p) =>
            {
                if (mode == RotateMode.Fast)
                    b = new Vector3(a.x + Shortest(a.x, b.x), a.y + Shortest(a.y, b.y), a.z + Shortest(a.z, b.z));
                return Vector3.LerpUnclamped(a, b, p);
            };
            return DOTween.Create(get, set, endValue, duration, lerp, Add, t);
        }
        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
            return d;
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => F(g, () => g.color.a, v => { Color c = g.color; c.a = v; g.color = c; }, endValue, duration);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
            => DOTween.Create(() => g.color, c => g.color = c, endValue, duration, Color.Lerp, (a, b) => a + b, g);

        public static int DOKill(this Component target, bool complete = false) => TweenManager.KillTarget(target, complete);
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The base of the inspector-set animation components: the tween they made.</summary>
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool autoPlay = true;
        public bool autoKill = true;
        public bool isRelative;
        public Tween tween;
        public abstract void DOPlay();
        public abstract void DORestart(bool fromHere = false);
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public sealed class Path { }
}
