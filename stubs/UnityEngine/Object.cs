// Stand-in for UnityEngine.Object: instance ids, Unity's "fake null" equality for destroyed
// objects, deferred Destroy, DontDestroyOnLoad, Instantiate (a deep clone with references
// remapped inside the clone) and the FindObjectOfType lookups.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideAndDontSave = 61 }

    public class Object
    {
        static int s_NextId;
        readonly int m_InstanceID = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public HideFlags hideFlags { get; set; }

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = ReferenceEquals(x, null), yn = ReferenceEquals(y, null);
            if (xn && yn) return true;
            if (yn) return !IsAlive(x);
            if (xn) return !IsAlive(y);
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => IsAlive(exists);
        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && !IsAlive(this);
        }
        public override int GetHashCode() => m_InstanceID;
        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsAlive(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_Scene = Engine.DontDestroyScene;
        }

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjectsOfType(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjectsOfType(type).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindObjectsOfType(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    /// <summary>Unity's ScriptableObject: a data asset (Resources.Load reads it from a view line).</summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // Only the constructor runs here, while Unity's CreateInstance also calls the new
            // object's Awake and OnEnable.
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
