// The Unity stand-in's message dispatch (methods found by name through reflection, private ones
// too, exceptions logged as Unity does and the frame going on), the coroutine scheduler and
// Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>Something a coroutine can wait on until it is done (WWW, downloads).</summary>
    public interface IWaitable { bool IsDone { get; } }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The method of that name with argCount parameters (-1: 0 or 1), most derived first.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (argCount >= 0 ? n == argCount : n <= 1) { found = m; break; }
                }
                if (found != null) break;
            }
            s_Cache[key] = found;
            return found;
        }

        internal static object Call(Object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        internal static void Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            if (m != null) Call(mb, m, null);
        }
        internal static void Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = value == null ? (Find(mb.GetType(), name, 0) ?? Find(mb.GetType(), name, 1)) : Find(mb.GetType(), name, 1) ?? Find(mb.GetType(), name, 0);
            if (m != null) Call(mb, m, value);
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Find(mb.GetType(), name, value == null ? -1 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            return Call(mb, m, value) as IEnumerator;
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.m_WaitOn = null; co.m_EndOfFrame = false; co.m_ResumeTime = float.NegativeInfinity;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                object cur = top.Current;
                co.m_ReadyFrame = Time.frameCount + 1;
                switch (cur)
                {
                    case null: return;
                    case WaitForSeconds w: co.m_ResumeTime = Time.time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: co.m_EndOfFrame = true; co.m_ReadyFrame = Time.frameCount; return;
                    case Coroutine c: co.m_WaitOn = c; return;
                    case AsyncOperation _: co.m_WaitOn = cur; return;
                    case IWaitable _: co.m_WaitOn = cur; return;
                    case CustomYieldInstruction _: co.m_WaitOn = cur; return;
                    case IEnumerator e: co.m_Stack.Push(e); continue;
                    default: return;
                }
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.m_ReadyFrame || Time.time < co.m_ResumeTime) return false;
            switch (co.m_WaitOn)
            {
                case null: return true;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                case IWaitable w: return w.IsDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        internal static void RunFrame() => Run(false);
        internal static void RunEndOfFrame() => Run(true);

        static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Done || co.m_EndOfFrame != endOfFrame) continue;
                MonoBehaviour owner = co.m_Owner;
                if (owner == null || !owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_All) if (ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
        }
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_All) if (ReferenceEquals(co.m_Owner, owner) && co.m_MethodName == methodName) co.m_Done = true;
        }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour Owner; public string Name; public float Time; public float Repeat; public bool Cancelled; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string name, float delay, float repeat)
        {
            s_Entries.Add(new Entry { Owner = owner, Name = name, Time = UnityEngine.Time.time + delay, Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (Entry e in s_Entries)
                if (ReferenceEquals(e.Owner, owner) && (name == null || e.Name == name)) e.Cancelled = true;
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Run()
        {
            float now = UnityEngine.Time.time;
            foreach (Entry e in s_Entries.ToArray())
            {
                if (e.Cancelled || e.Time > now) continue;
                if (e.Owner == null) { e.Cancelled = true; continue; }
                if (e.Repeat > 0) e.Time += e.Repeat; else e.Cancelled = true;
                MethodInfo m = Messages.Find(e.Owner.GetType(), e.Name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
                else Messages.Call(e.Owner, m, null);
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }
    }
}
