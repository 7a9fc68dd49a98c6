// The start: plays Unity's part for the game. It loads the first scene (Splash), runs frames in
// real time at the target frame rate, and reads commands from standard input, one a line:
//   click NAME|PATH          a tap on the active object (pointer down, up and click); NAME#N: the Nth of that name
//   type NAME|PATH TEXT      sets an InputField's text as typing does
//   drag NAME|PATH X Y       presses on the object, drags to screen point X Y and releases
//   key escape               the Android back key
//   wait SECONDS             lets frames run
//   show                     prints the screen
//   quit                     Application.Quit
// Usage: Host [--data DIR]   (DIR: persistentDataPath; default ./data)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.CurrentDirectory, "data");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else { Console.Error.WriteLine("usage: Host [--data DIR]"); return 2; }
            }
            Application.SetPersistentDataPath(data);
            Engine.AssetsPath = FindAssets();
            new GameHost().Run(Console.In);
            return 0;
        }

        /// <summary>The project's Assets folder: next to the program or up from it or the working directory.</summary>
        static string FindAssets()
        {
            foreach (string start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Scenes"))) return Path.Combine(d.FullName, "Assets");
            throw new DirectoryNotFoundException("Assets/Scenes not found above " + Environment.CurrentDirectory);
        }
    }

    /// <summary>The frame loop and the commands.</summary>
    public sealed class GameHost
    {
        readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
        readonly Stopwatch m_Clock = Stopwatch.StartNew();
        double m_WaitUntil;
        // A drag in progress: the frames left to move over, the object, from and to.
        int m_DragFrames = -1;
        GameObject m_DragTarget;
        Vector2 m_DragFrom, m_DragTo;
        const int DragSteps = 10;

        public void Run(TextReader input)
        {
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) m_Lines.Add(line);
                m_Lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            Engine.LoadSceneNow("Splash");
            double last = m_Clock.Elapsed.TotalSeconds;
            while (!Engine.QuitRequested)
            {
                if (!RunCommands()) break;
                double now = m_Clock.Elapsed.TotalSeconds;
                Engine.Step((float)(now - last));
                last = now;
                int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                double next = now + 1.0 / rate - (m_Clock.Elapsed.TotalSeconds - now);
                int sleep = (int)((next - m_Clock.Elapsed.TotalSeconds) * 1000);
                if (sleep > 0) Thread.Sleep(sleep);
            }
        }

        /// <summary>Runs the commands due before the next frame; false once input has ended and nothing is pending.</summary>
        bool RunCommands()
        {
            if (m_DragFrames >= 0) { StepDrag(); return true; }
            while (m_Clock.Elapsed.TotalSeconds >= m_WaitUntil)
            {
                if (!m_Lines.TryTake(out string line)) return !m_Lines.IsCompleted;
                if (!Execute(line.Trim())) return true;
            }
            return true;
        }

        /// <summary>Runs one command; false when frames must run before the next one.</summary>
        bool Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            string[] parts = line.Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "click": Click(rest); return false;
                    case "type": TypeText(rest); return false;
                    case "drag": StartDrag(rest); return false;
                    case "key":
                        if (rest != "escape") { Console.WriteLine("unknown key: " + rest); return true; }
                        Input.PressKey(KeyCode.Escape);
                        return false;
                    case "wait":
                        m_WaitUntil = m_Clock.Elapsed.TotalSeconds + double.Parse(rest, CultureInfo.InvariantCulture);
                        return false;
                    case "show": Console.Write(Engine.Dump()); return true;
                    case "quit": Application.Quit(); return false;
                    default: Console.WriteLine("unknown command: " + parts[0]); return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
                return true;
            }
        }

        /// <summary>The active object a name names, or a path "A/B": an object B under an object A (not only a
        /// direct child); the topmost of several, or with "#N" after it the Nth in the order "show" prints them.</summary>
        public static GameObject FindTarget(string spec)
        {
            List<GameObject> found = new List<GameObject>();
            int hash = spec.LastIndexOf('#'), nth = 0;
            if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out nth)) spec = spec.Substring(0, hash);
            string[] parts = spec.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots)
                Visit(root, go => { if (go.name == parts[parts.Length - 1] && Under(go.transform.parent, parts, parts.Length - 2)) found.Add(go); });
            if (nth > 0) return nth <= found.Count ? found[nth - 1] : null;
            return found.Count > 0 ? found[found.Count - 1] : null;
        }
        static bool Under(Transform t, string[] parts, int i)
        {
            for (; i >= 0 && t != null; t = t.parent)
                if (t.gameObject.name == parts[i]) i--;
            return i < 0;
        }
        static void Visit(GameObject go, Action<GameObject> f)
        {
            if (!go.activeInHierarchy) return;
            f(go);
            for (int i = 0; i < go.transform.childCount; i++) Visit(go.transform.GetChild(i).gameObject, f);
        }

        static GameObject Target(string spec)
        {
            GameObject go = FindTarget(spec);
            if (go == null) throw new ArgumentException("no active object named " + spec);
            return go;
        }

        void Click(string spec)
        {
            GameObject go = FindTarget(spec);
            if (go == null)
            {
                // An OnGUI button has no object: it is tapped in the next GUI pass, if one has that text.
                Console.WriteLine("no active object named " + spec + "; tapping an OnGUI button of that text if there is one");
                Input.ClickGuiButton(spec);
                return;
            }
            Pointer.Down(go);
            Pointer.Up(go);
        }

        void TypeText(string rest)
        {
            int space = rest.IndexOf(' ');
            string spec = space < 0 ? rest : rest.Substring(0, space);
            string text = space < 0 ? "" : rest.Substring(space + 1);
            GameObject go = Target(spec);
            InputField field = go.GetComponent<InputField>() ?? go.GetComponentInChildren<InputField>();
            if (field == null) throw new ArgumentException(spec + " has no InputField");
            field.TypeText(text);
        }

        void StartDrag(string rest)
        {
            string[] p = rest.Split(' ');
            if (p.Length < 3) throw new ArgumentException("drag NAME X Y");
            string spec = string.Join(" ", p, 0, p.Length - 2);
            m_DragTarget = Target(spec);
            m_DragTo = new Vector2(float.Parse(p[p.Length - 2], CultureInfo.InvariantCulture), float.Parse(p[p.Length - 1], CultureInfo.InvariantCulture));
            m_DragFrom = Pointer.ScreenPointOf(m_DragTarget);
            Pointer.Down(m_DragTarget);
            m_DragFrames = DragSteps;
        }

        void StepDrag()
        {
            if (m_DragFrames > 0)
            {
                float t = 1f - (m_DragFrames - 1) / (float)DragSteps;
                Pointer.Move(Vector2.Lerp(m_DragFrom, m_DragTo, t));
                m_DragFrames--;
                return;
            }
            Pointer.Up(m_DragTarget);
            m_DragFrames = -1;
            m_DragTarget = null;
        }
    }
}
