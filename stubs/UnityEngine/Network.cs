// Stand-ins for Unity's WWW (http and https through HttpClient, which follows the standard proxy
// settings; file:// from disk), AssetBundle (read from a file), AndroidJavaClass/AndroidJavaObject
// (the device's Java side: a Java class answers only where a stand-in for it is registered) and
// SystemInfo (a device id kept in persistentDataPath, so that each data folder is one device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IWaitable
    {
        static readonly HttpClient s_Client = new HttpClient();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                try { m_Bytes = File.ReadAllBytes(path); } catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; }
                m_Done = true;
                return;
            }
            Task.Run(async () =>
            {
                byte[] bytes = new byte[0]; string error = null;
                try
                {
                    using HttpResponseMessage r = await s_Client.GetAsync(url);
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
                Engine.Post(() => { m_Bytes = bytes; m_Error = error; m_Done = true; });
            });
        }

        public string url { get; }
        public bool isDone => m_Done;
        bool IWaitable.IsDone => m_Done;
        public string error => m_Done ? m_Error : null;
        public byte[] bytes => m_Done ? m_Bytes : new byte[0];
        public string text => m_Done ? System.Text.Encoding.UTF8.GetString(m_Bytes) : "";
        public AssetBundle assetBundle => m_Done && m_Error == null ? AssetBundle.FromBytes(url, m_Bytes) : null;
        /// <summary>
        /// Does nothing here, so a request that has started still completes and posts its result,
        /// while Unity's Dispose aborts a download in progress.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>An asset bundle read from a file: a list of its assets' names, one a line.</summary>
    public class AssetBundle : Object
    {
        internal List<string> m_Names = new List<string>();
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? FromBytes(path, File.ReadAllBytes(path)) : null;
        internal static AssetBundle FromBytes(string path, byte[] bytes)
        {
            AssetBundle b = new AssetBundle { name = Path.GetFileName(path) };
            foreach (string line in System.Text.Encoding.UTF8.GetString(bytes).Split('\n'))
                if (line.Trim().Length > 0) b.m_Names.Add(line.Trim());
            return b;
        }
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type)
        {
            // Every bundle answers this name with a manifest of its own names, while in Unity only
            // the manifest bundle holds that asset.
            if (name == "AssetBundleManifest") return new AssetBundleManifest { m_Bundles = m_Names };
            return m_Names.Contains(name) ? Resources.Load(name, type) : null;
        }
        /// <summary>
        /// The flag is ignored, so assets already loaded survive, while Unity destroys them when it
        /// is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) => m_Destroyed = true;
    }

    public sealed class AssetBundleManifest : Object
    {
        internal List<string> m_Bundles = new List<string>();
        public string[] GetAllAssetBundles() => m_Bundles.ToArray();
        /// <summary>
        /// Always empty here, unlike Unity, which returns the bundle's recorded dependencies.
        /// </summary>
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
    }

    public static class SystemInfo
    {
        static string s_Id;
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (File.Exists(file)) s_Id = File.ReadAllText(file).Trim();
                else { s_Id = Guid.NewGuid().ToString("N"); File.WriteAllText(file, s_Id); }
                return s_Id;
            }
        }
    }

    /// <summary>The Java side of the device; a stand-in for a Java class marks itself with [JavaClass(name)].</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal object m_Peer;
        internal readonly string m_ClassName;
        internal AndroidJavaObject(string className, object peer) { m_ClassName = className; m_Peer = peer; }

        public void Call(string methodName, params object[] args) => JavaSide.Invoke(this, methodName, args, false);
        public T Get<T>(string fieldName) => (T)JavaSide.Wrap(JavaSide.GetField(this, fieldName, false), typeof(T));
        public T GetStatic<T>(string fieldName) => (T)JavaSide.Wrap(JavaSide.GetField(this, fieldName, true), typeof(T));
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// No lookup happens here, unlike Unity, which throws for a missing class, so an unknown
        /// name shows up only later as a logged error.
        /// </summary>
        public AndroidJavaClass(string className) : base(className, (object)null) { }
    }
}

namespace StandIn
{
    using UnityEngine;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public string Name { get; }
        public JavaClassAttribute(string name) { Name = name; }
    }

    /// <summary>Finds the stand-in for a Java class and calls its members by name.</summary>
    internal static class JavaSide
    {
        static Dictionary<string, Type> s_Classes;

        static Type Find(string className)
        {
            if (s_Classes == null)
            {
                s_Classes = new Dictionary<string, Type>();
                foreach (Type t in typeof(JavaSide).Assembly.GetTypes())
                {
                    JavaClassAttribute a = t.GetCustomAttribute<JavaClassAttribute>();
                    if (a != null) s_Classes[a.Name] = t;
                }
            }
            return s_Classes.TryGetValue(className, out Type type) ? type : null;
        }

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        internal static object Invoke(AndroidJavaObject obj, string name, object[] args, bool isStatic)
        {
            Type t = Find(obj.m_ClassName);
            MethodInfo m = t?.GetMethod(name, Any);
            if (m == null)
            {
                // Unity throws an AndroidJavaException for a missing member, while this stub, here
                // and in GetField, only logs and returns null, which Get turns into the default
                // value.
                Debug.LogError("Java: " + obj.m_ClassName + "." + name + " is not available on this device");
                return null;
            }
            return m.Invoke(m.IsStatic ? null : obj.m_Peer, args);
        }

        internal static object GetField(AndroidJavaObject obj, string name, bool isStatic)
        {
            Type t = Find(obj.m_ClassName);
            MemberInfo[] members = t?.GetMember(name, Any);
            if (members == null || members.Length == 0)
            {
                Debug.LogError("Java: " + obj.m_ClassName + "." + name + " is not available on this device");
                return null;
            }
            return members[0] is FieldInfo f ? f.GetValue(f.IsStatic ? null : obj.m_Peer) : ((PropertyInfo)members[0]).GetValue(obj.m_Peer);
        }

        /// <summary>A Java object returned to C# comes back as an AndroidJavaObject around its stand-in.</summary>
        internal static object Wrap(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(AndroidJavaObject).IsAssignableFrom(type) && !(value is AndroidJavaObject))
                return new AndroidJavaObject(value.GetType().GetCustomAttribute<JavaClassAttribute>()?.Name ?? value.GetType().Name, value);
            return value;
        }
    }
}
