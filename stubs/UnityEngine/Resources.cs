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
    }

    public class Texture : Object { }
    public class Texture2D : Texture
    {
        public Texture2D() { }
    }

    /// <summary>A blank placeholder sprite with a name.</summary>
    public sealed class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 64, 64);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));
    }

    public class Shader : Object { }

    /// <summary>A material: a name and the float and colour values set on it.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetFloat(string propertyName, float value) => m_Floats[propertyName] = value;
    }
}
