// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy (parent, ordered children,
// paths with '/', sibling order, SetParent with worldPositionStays) and local/world position,
// rotation and scale. RectTransform keeps a size and pivot; its anchored position is its local
// position.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(m_Children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            for (Transform a = p; a != null; a = a.m_Parent)
                if (ReferenceEquals(a, this)) { Debug.LogError("Cannot parent a transform to its own child."); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            SceneManagement.Scene? scene = root.m_GameObject.m_Scene;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Engine.UnregisterRoot(m_GameObject);
            m_Parent = p;
            if (p != null) { p.m_Children.Add(this); m_GameObject.m_Scene = null; }
            else Engine.RegisterRoot(m_GameObject, scene);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool nowActive = m_GameObject.activeInHierarchy;
            if (!wasActive && nowActive) Engine.Activate(m_GameObject);
            else if (wasActive && !nowActive) Engine.Deactivate(m_GameObject);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (Transform c in t.m_Children) if (c.m_GameObject.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);

        /// <summary>
        /// A root transform keeps its place here, while Unity also reorders root objects among the
        /// scene's roots.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsLastSibling() { if (m_Parent != null) SetSiblingIndex(m_Parent.m_Children.Count); }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo)
        {
            if (relativeTo == Space.World) position += t; else position += TransformDirection(t);
        }
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        internal void ReplaceWithRect()
        {
            RectTransform rt = new RectTransform
            {
                m_GameObject = m_GameObject, m_Parent = m_Parent, m_Children = m_Children,
                m_LocalPosition = m_LocalPosition, m_LocalRotation = m_LocalRotation, m_LocalScale = m_LocalScale
            };
            GameObject go = m_GameObject;
            go.m_Components[go.m_Components.IndexOf(this)] = rt;
            go.m_Transform = rt;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rt;
            foreach (Transform c in m_Children) c.m_Parent = rt;
            m_Destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 anchoredPosition
        {
            // Here the anchored position is simply the local x and y; in Unity it is measured from
            // the anchor reference point, so the two agree only when that point is at the parent's
            // pivot.
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
        /// <summary>
        /// Matches Unity only when the anchors meet at one point; with spread anchors Unity adds
        /// the parent's span between them to sizeDelta, which is not modelled here.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x * m_Pivot.x, -m_SizeDelta.y * m_Pivot.y, m_SizeDelta.x, m_SizeDelta.y);
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set { Vector2 max = offsetMax; m_SizeDelta = max - value; anchoredPosition = value + Vector2.Scale(m_SizeDelta, m_Pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set { Vector2 min = offsetMin; m_SizeDelta = value - min; anchoredPosition = min + Vector2.Scale(m_SizeDelta, m_Pivot); }
        }
    }
}
