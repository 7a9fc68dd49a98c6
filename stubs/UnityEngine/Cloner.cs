// Instantiate for the Unity stand-in: clones a GameObject hierarchy (names, activity, tags,
// layers, transforms, components), copies each component's serialized fields as Unity's
// serializer would (public or [SerializeField], not static/readonly/[NonSerialized], of a
// serializable type) and remaps references that point inside the original to the clone. The
// clone's root name ends in "(Clone)". Awake/OnEnable run before Instantiate returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;

namespace StandIn
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? placement)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return InstantiateObject(go, parent, worldSpace, placement);
            if (original is Component comp)
            {
                GameObject clone = InstantiateObject(comp.gameObject, parent, worldSpace, placement);
                int index = comp.gameObject.m_Components.IndexOf(comp);
                return clone.m_Components[index];
            }
            Object copy = original is ScriptableObject ? ScriptableObject.CreateInstance(original.GetType()) : (Object)Activator.CreateInstance(original.GetType(), true);
            copy.name = original.name + "(Clone)";
            CopyFields(original, copy, new Dictionary<Object, Object>());
            return copy;
        }

        static GameObject InstantiateObject(GameObject original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? placement)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
            GameObject clone;
            Engine.BeginBuild();
            try
            {
                clone = CloneTree(original, map, pairs);
                clone.name = original.name + "(Clone)";
                foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            }
            finally { Engine.EndBuild(); }

            Transform t = clone.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                // When there is no placement, the original's local position becomes the clone's
                // world position, and rotation and scale stay as local values. Unity's Instantiate
                // with instantiateInWorldSpace set to true keeps the original's whole world
                // position, rotation and scale.
                if (placement == null && worldSpace)
                {
                    Vector3 p = original.transform.m_LocalPosition;
                    t.m_LocalPosition = Vector3.zero;
                    t.position = p;
                }
            }
            else Engine.RegisterRoot(clone);
            if (placement != null)
            {
                t.position = placement.Value.pos;
                t.rotation = placement.Value.rot;
            }
            if (clone.activeInHierarchy) Engine.Activate(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject dst = new GameObject(src.name, true, src.transform is RectTransform)
            {
                m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer, hideFlags = src.hideFlags
            };
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            pairs.Add((st, dt));
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                dst.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map, pairs);
                cc.transform.m_Parent = dt;
                dt.m_Children.Add(cc.transform);
            }
            return dst;
        }

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!IsSerialized(f)) continue;
                    object value = f.GetValue(src);
                    if (TryCopy(value, f.FieldType, map, depth, out object copy)) f.SetValue(dst, copy);
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return typeof(UnityEventBase).IsAssignableFrom(t);
            if (t.IsValueType) return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") || t.IsSerializable;
            return t.IsSerializable || typeof(UnityEventBase).IsAssignableFrom(t);
        }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // A null array, list or serializable-class field stays null in the clone. Unity's
            // serializer gives such fields an empty array or list, or a default-constructed
            // instance.
            if (value == null) return true;
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return true;
            // Every UnityEvent field gets a new empty event, so its persistent listeners are lost.
            // Unity's Instantiate copies them.
            if (value is UnityEventBase)
            {
                copy = Activator.CreateInstance(vt);
                return true;
            }
            if (depth > 7) return false;
            if (value is Array arr)
            {
                Type et = vt.GetElementType();
                Array a = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    if (TryCopy(arr.GetValue(i), et, map, depth + 1, out object e)) a.SetValue(e, i);
                copy = a;
                return true;
            }
            if (value is IList list && vt.IsGenericType)
            {
                Type et = vt.GetGenericArguments()[0];
                IList l = (IList)Activator.CreateInstance(vt);
                foreach (object item in list) if (TryCopy(item, et, map, depth + 1, out object e)) l.Add(e);
                copy = l;
                return true;
            }
            if (vt.IsSerializable)
            {
                object c;
                try { c = Activator.CreateInstance(vt, true); } catch { return false; }
                CopyFields(value, c, map, depth + 1);
                copy = c;
                return true;
            }
            return false;
        }
    }
}
