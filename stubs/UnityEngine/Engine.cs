// The Unity stand-in's engine: the frame loop that plays Unity's part (Start, FixedUpdate, Update,
// coroutines, Invoke, LateUpdate, OnGUI, end of frame, deferred Destroy), activation and
// lifecycle messages, scene loading from Assets/Scenes/<name>.txt, and the main-thread queue
// that network callbacks are posted to. Not part of Unity's API: the start (host/) drives it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<(Object obj, float time)> s_PendingDestroy = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> s_MainThread = new ConcurrentQueue<Action>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, int frame)> s_PendingLoads = new List<(string, LoadSceneMode, AsyncOperation, int)>();
        static int s_Building, s_SceneHandle = 1;
        static float s_FixedAccumulator;
        internal static Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1);
        internal static Scene s_ActiveScene = new Scene("", 0);
        internal static readonly List<string> s_GuiLines = new List<string>();

        /// <summary>Where Assets/ lies; views and scenes are read from it.</summary>
        public static string AssetsPath { get; set; } = "Assets";
        public static bool QuitRequested { get; internal set; }

        /// <summary>A note of the stand-in's own (a scene loaded, what the device did), printed whatever the game's log setting.</summary>
        public static void Note(string text) => UnityEngine.Debug.WriteLine(text);

        /// <summary>Runs the action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) => s_MainThread.Enqueue(action);

        // ---- roots and scenes ----
        internal static void RegisterRoot(GameObject go) => RegisterRoot(go, s_ActiveScene);
        internal static void RegisterRoot(GameObject go, Scene? scene)
        {
            if (scene == null) return;
            go.m_Scene = scene;
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
        }
        internal static void UnregisterRoot(GameObject go)
        {
            s_Roots.Remove(go);
            go.m_Scene = null;
        }
        public static IReadOnlyList<GameObject> Roots => s_Roots;

        /// <summary>Loads a scene at once (the start's first scene).</summary>
        public static bool LoadSceneNow(string name) => PerformLoad(name, LoadSceneMode.Single);

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode, bool async)
        {
            AsyncOperation op = new AsyncOperation();
            s_PendingLoads.Add((name, mode, op, Time.frameCount));
            if (async) Note("Loading scene '" + SceneName(name) + "' in the background");
            return op;
        }

        static string SceneName(string name)
        {
            name = name.Replace('\\', '/');
            if (name.EndsWith(".unity")) name = name.Substring(0, name.Length - 6);
            int slash = name.LastIndexOf('/');
            return slash >= 0 ? name.Substring(slash + 1) : name;
        }

        static void ProcessSceneLoads()
        {
            for (int i = 0; i < s_PendingLoads.Count; i++)
            {
                var (name, mode, op, frame) = s_PendingLoads[i];
                if (frame >= Time.frameCount) continue;
                op.m_Progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                s_PendingLoads.RemoveAt(i);
                if (PerformLoad(name, mode)) { op.m_Progress = 1f; op.m_IsDone = true; }
                return;
            }
        }

        static bool PerformLoad(string name, LoadSceneMode mode)
        {
            string scene = SceneName(name);
            string file = Path.Combine(AssetsPath, "Scenes", scene + ".txt");
            if (!File.Exists(file))
            {
                Note("Error: Scene '" + scene + "' couldn't be loaded because it has not been added to the build (Assets/Scenes/" + scene + ".txt is missing).");
                return false;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in s_Roots.ToArray())
                    if (root.m_Scene.HasValue && root.m_Scene.Value.handle != DontDestroyScene.handle) DestroyNow(root);
                s_PendingDestroy.RemoveAll(p => !Object.IsAlive(p.obj));
            }
            Scene loaded = new Scene(scene, ++s_SceneHandle);
            Scene previous = s_ActiveScene;
            s_ActiveScene = loaded;
            List<GameObject> roots = Views.Build(file, true);
            if (mode == LoadSceneMode.Additive) s_ActiveScene = previous;
            Note("Scene '" + scene + "' loaded");
            foreach (GameObject root in roots) if (root.activeInHierarchy) Activate(root);
            return true;
        }

        // ---- building without lifecycle (views, clones) ----
        internal static void BeginBuild() => s_Building++;
        internal static void EndBuild() => s_Building--;

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (s_Building > 0 || !(c is MonoBehaviour mb)) return;
            GameObject go = c.gameObject;
            if (!go.activeInHierarchy) return;
            mb.m_Awoken = true;
            Messages.Send(mb, "Awake");
            if (mb.m_Enabled && !mb.m_EnableSent && go.activeInHierarchy && !mb.m_Destroyed)
            {
                mb.m_EnableSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (s_Building > 0 || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (!mb.m_Awoken)
                {
                    mb.m_Awoken = true;
                    Messages.Send(mb, "Awake");
                }
                if (mb.m_Enabled && !mb.m_EnableSent && go.activeInHierarchy && !mb.m_Destroyed)
                {
                    mb.m_EnableSent = true;
                    Messages.Send(mb, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.activeInHierarchy) Activate(child.m_GameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Coroutines.StopAll(mb);
                if (mb.m_EnableSent)
                {
                    mb.m_EnableSent = false;
                    Messages.Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) Deactivate(child.m_GameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_EnableSent)
            {
                if (!mb.m_Awoken) { mb.m_Awoken = true; Messages.Send(mb, "Awake"); }
                mb.m_EnableSent = true;
                Messages.Send(mb, "OnEnable");
            }
            else if (!mb.m_Enabled && mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                SendDestroy(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                else s_Roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_EnableSent) { mb.m_EnableSent = false; Messages.Send(mb, "OnDisable"); }
                    if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                }
                c.gameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Send(mb, "OnDestroy");
            foreach (Transform child in go.transform.m_Children.ToArray()) SendDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); }
            }
            foreach (Transform child in go.transform.m_Children) MarkDestroyed(child.m_GameObject);
        }

        static void ProcessDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            var due = s_PendingDestroy.FindAll(p => p.time <= Time.time);
            s_PendingDestroy.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) DestroyNow(p.obj);
        }

        // ---- queries ----
        internal static IEnumerable<GameObject> AllActiveObjects()
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject go in Walk(root, true)) yield return go;
        }
        static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (activeOnly && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (Transform child in go.transform.m_Children.ToArray())
                foreach (GameObject g in Walk(child.m_GameObject, activeOnly)) yield return g;
        }

        internal static GameObject FindActive(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in s_Roots.ToArray())
                {
                    if (root.name != first || !root.activeInHierarchy) continue;
                    Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                if (name.StartsWith("/")) return null;
                foreach (GameObject go in AllActiveObjects())
                {
                    if (go.name != first) continue;
                    Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (GameObject go in AllActiveObjects()) if (go.name == name) return go;
            return null;
        }

        internal static List<Object> FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in AllActiveObjects())
            {
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.m_Enabled)) list.Add(c);
            }
            return list;
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllActiveObjects())
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour mb && mb.m_Enabled && !mb.m_Destroyed) list.Add(mb);
            return list;
        }

        // ---- the frame ----
        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Step(float dt)
        {
            Time.BeginFrame(dt);
            while (s_MainThread.TryDequeue(out Action a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            ProcessSceneLoads();

            for (int pass = 0; pass < 4; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in ActiveBehaviours())
                {
                    if (mb.m_Started || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true; any = true;
                    Messages.Send(mb, "Start");
                }
                if (!any) break;
            }

            s_FixedAccumulator += Time.deltaTime;
            int steps = 0;
            // FixedUpdate catch-up is capped at ten steps a frame, and any leftover time is
            // dropped. Unity bounds catch-up through Time.maximumDeltaTime instead.
            while (s_FixedAccumulator >= Time.fixedDeltaTime && steps++ < 10)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_InFixed = true;
                foreach (MonoBehaviour mb in ActiveBehaviours())
                    if (mb.m_Started && mb.isActiveAndEnabled) Messages.Send(mb, "FixedUpdate");
                Physics.StepTriggers();
                Time.s_InFixed = false;
            }
            if (steps > 10) s_FixedAccumulator = 0;

            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.m_Started && mb.isActiveAndEnabled) Messages.Send(mb, "Update");
            Animator.PlayClips(Time.deltaTime);
            Coroutines.RunFrame();
            Invokes.Run();
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.m_Started && mb.isActiveAndEnabled) Messages.Send(mb, "LateUpdate");

            s_GuiLines.Clear();
            // OnGUI is sent once per frame here. Unity sends it several times a frame, once for
            // layout, once for repaint and once for each input event.
            foreach (MonoBehaviour mb in ActiveBehaviours())
                if (mb.isActiveAndEnabled) Messages.Send(mb, "OnGUI");

            Coroutines.RunEndOfFrame();
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Application.Quit: sends OnApplicationQuit and marks the program to end.</summary>
        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in ActiveBehaviours()) Messages.Send(mb, "OnApplicationQuit");
        }

        // ---- the screen dump ----
        /// <summary>What is on the screen: the active objects under a canvas or with a renderer or camera
        /// (and the objects above them), indented, with what each shows; then what OnGUI drew.</summary>
        public static string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in s_Roots.ToArray())
                if ((root.hideFlags & HideFlags.HideInHierarchy) == 0) DumpObject(sb, root, 0, false);
            foreach (string line in s_GuiLines) sb.Append("[GUI] ").AppendLine(line);
            return sb.ToString();
        }

        static bool DumpObject(StringBuilder sb, GameObject go, int depth, bool underCanvas)
        {
            if (!go.activeInHierarchy) return false;
            underCanvas |= go.GetComponent<Canvas>() != null;
            StringBuilder line = new StringBuilder().Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                if (c.m_Destroyed || (c is Behaviour b && !b.m_Enabled)) continue;
                string info = c.DumpInfo();
                if (!string.IsNullOrEmpty(info)) line.Append(' ').Append(info);
            }
            StringBuilder children = new StringBuilder();
            bool any = false;
            foreach (Transform child in go.transform.m_Children) any |= DumpObject(children, child.m_GameObject, depth + 1, underCanvas);
            if (!any && !underCanvas && go.GetComponent<Renderer>() == null && go.GetComponent<Camera>() == null) return false;
            sb.Append(line).AppendLine().Append(children);
            return true;
        }
    }
}
