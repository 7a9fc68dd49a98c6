// Stand-in for UnityEngine.Resources and the art assets: Resources.Load reads
// Assets/Resources/<path>.txt, a GameObject view (a prefab) or one line naming an asset type with
// its values (a ScriptableObject, a Sprite, a Material). A missing file gives null, as Unity does.
// Sprites, textures and materials are blank placeholders with a name.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = LoadAsset(path);
            if (asset == null) return null;
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }

        static Object LoadAsset(string path)
        {
            path = path.Replace('\\', '/');
            if (s_Cache.TryGetValue(path, out Object cached) && cached != null) return cached;
            string file = Path.Combine(Engine.AssetsPath, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            Object asset = Views.LoadAsset(file, path);
            s_Cache[path] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_IsDone = true, m_Progress = 1f };
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class Texture : Object
    {
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A blank placeholder sprite with a name.</summary>
    public sealed class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 64, 64);
        public Texture2D texture { get; set; } = new Texture2D();
        public Vector4 border { get; set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));
        public Vector2 pivot { get; set; } = new Vector2(32, 32);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>A material: a name and the float and colour values set on it.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value; }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetFloat(string propertyName, float value) => m_Floats[propertyName] = value;
        public float GetFloat(string propertyName) => m_Floats.TryGetValue(propertyName, out float v) ? v : 0f;
        public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
        public bool HasProperty(string propertyName) => true;
    }

    public class TextAsset : Object
    {
        public string text { get; set; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }
}
