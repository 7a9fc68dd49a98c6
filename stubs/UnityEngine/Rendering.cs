// Stand-ins for Unity's rendering components, with no renderer behind them: Camera (one
// consistent screen/world mapping for ScreenToWorldPoint, WorldToScreenPoint and
// ScreenPointToRay), Canvas, Renderer/SpriteRenderer/MeshRenderer (sprite, colour, sorting order,
// bounds), Mesh and MeshFilter, ParticleSystem, Animator with bool parameters and the clips' animation events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        /// <summary>
        /// Orthographic by default here, while a new Unity camera is perspective.
        /// </summary>
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_Depth;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float depth { get => m_Depth; set => m_Depth = value; }
        public float nearClipPlane { get; set; } = 0.3f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera))) list.Add((Camera)o);
                list.Sort((a, b) => a.m_Depth.CompareTo(b.m_Depth));
                return list.ToArray();
            }
        }

        // Screen point (pixels, z = distance in front of the camera) <-> camera space.
        Vector3 ScreenToView(Vector3 s)
        {
            float halfH = Screen.height / 2f;
            float nx = (s.x - Screen.width / 2f) / halfH, ny = (s.y - halfH) / halfH;
            float scale = m_Orthographic ? m_OrthographicSize : s.z * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(nx * scale, ny * scale, s.z);
        }
        Vector3 ViewToScreen(Vector3 v)
        {
            float halfH = Screen.height / 2f;
            float scale = m_Orthographic ? m_OrthographicSize : Math.Max(v.z, 1e-5f) * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(v.x / scale * halfH + Screen.width / 2f, v.y / scale * halfH + halfH, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * ScreenToView(position);
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewToScreen(Quaternion.Inverse(transform.rotation) * (position - transform.position));
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = m_Orthographic ? transform.rotation * Vector3.forward : near - transform.position;
            return new Ray(near, dir);
        }
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public bool overrideSorting { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        /// <summary>The world box of the rendered thing: its size (local bounds) scaled, around its position.</summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale));
        internal protected virtual Vector3 LocalSize => Vector3.one;
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        internal protected override Vector3 LocalSize => m_Sprite != null ? m_Sprite.bounds.size : Vector3.zero;
        internal protected override string DumpInfo() => enabled && m_Sprite != null ? "<" + m_Sprite.name + ">" : null;
    }

    public sealed class MeshRenderer : Renderer
    {
        internal protected override Vector3 LocalSize
        {
            get { MeshFilter f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds.size : Vector3.one; }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        /// <summary>
        /// The getter hands out the array itself, while Unity returns a copy, so writing into it
        /// changes the mesh without recalculating bounds.
        /// </summary>
        public Vector3[] vertices { get => m_Vertices; set { m_Vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public void Clear() { m_Vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; bounds = default; }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        /// <summary>
        /// Gives the filter's own mesh, creating an empty one if there is none, while Unity's mesh
        /// getter makes and keeps a copy of the shared mesh on first use.
        /// </summary>
        public Mesh mesh { get => m_Mesh ?? (m_Mesh = new Mesh()); set => m_Mesh = value; }
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 1f;
        [SerializeField] float m_StartLifetime = 1f;
        public float duration => m_Duration;
        public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
    }

    /// <summary>An Animator: bool parameters and the number of its controller's parameters.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] int m_ParameterCount;
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        public int parameterCount => m_ParameterCount;
        public float speed { get; set; } = 1f;
        /// <summary>
        /// Any name is stored here, while Unity warns about a parameter the controller lacks and
        /// changes nothing, and its GetBool likewise warns and returns false.
        /// </summary>
        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool v) && v;

        // The clips' animation events: "state seconds method, ...". While a bool parameter of that
        // name is true its clip plays, raising each event once a loop at its time (SendMessage to
        // the Animator's object); the clip loops at its last event and starts over when set again.
        [SerializeField] string m_EventSpec;
        List<(string state, float time, string method)> m_Events;
        readonly Dictionary<string, float> m_ClipTime = new Dictionary<string, float>();
        public string events { set { m_EventSpec = value; m_Events = null; } }

        List<(string state, float time, string method)> Events()
        {
            if (m_Events != null) return m_Events;
            m_Events = new List<(string, float, string)>();
            foreach (string e in m_EventSpec.Split(','))
            {
                string[] p = e.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 3) m_Events.Add((p[0], float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture), p[2]));
            }
            return m_Events;
        }

        internal static void PlayClips(float dt)
        {
            foreach (Object o in FindObjectsOfType(typeof(Animator)))
            {
                Animator a = (Animator)o;
                if (string.IsNullOrEmpty(a.m_EventSpec) || !a.isActiveAndEnabled) continue;
                foreach (var group in a.Events().GroupBy(e => e.state).ToList())
                {
                    if (!a.GetBool(group.Key)) { a.m_ClipTime[group.Key] = 0; continue; }
                    float from = a.m_ClipTime.TryGetValue(group.Key, out float t) ? t : 0, to = from + dt * a.speed;
                    a.m_ClipTime[group.Key] = to >= group.Max(e => e.time) ? 0 : to;
                    foreach (var e in group)
                        if (e.time >= from && e.time < to && a != null && a.GetBool(group.Key)) a.gameObject.SendMessage(e.method);
                }
            }
        }
    }
}
