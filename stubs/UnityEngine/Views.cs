// The view loader: reads the plain-text views that stand in for Unity's scenes and prefabs
// (see design.md "Views"). One object a line, two more spaces of indent for a child:
//   Name [inactive]: Type, Type(field=value; field=value)
// Values are numbers, true/false, text, vectors and colours as numbers with spaces,
// "@Root/Path" for an object or component of the same view, "$path" for a resource; a list field
// takes values separated by commas, a [Serializable] class its fields in order separated by spaces. An asset file is one line: Type(field=value; ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Views
    {
        sealed class Node
        {
            public string Name;
            public bool Inactive;
            public List<(string type, List<(string field, string value)> values)> Components = new List<(string, List<(string, string)>)>();
            public List<Node> Children = new List<Node>();
            public int Line;
        }

        static Dictionary<string, List<Type>> s_Types;

        /// <summary>Builds every object of a view file; in the world (a scene) or as assets (a prefab).</summary>
        public static List<GameObject> Build(string file, bool inWorld)
        {
            List<Node> roots = Parse(File.ReadAllLines(file), file);
            List<GameObject> built = new List<GameObject>();
            var pending = new List<(Component comp, string field, string value, Node node)>();
            Engine.BeginBuild();
            try
            {
                foreach (Node n in roots) built.Add(Create(n, null, inWorld, pending, file));
                foreach (var (comp, field, value, node) in pending)
                {
                    try { SetMember(comp, field, value, built); }
                    catch (Exception e) { Debug.LogError(file + ":" + node.Line + ": " + comp.GetType().Name + "." + field + ": " + e.Message); }
                }
            }
            finally { Engine.EndBuild(); }
            return built;
        }

        internal static Object LoadAsset(string file, string path)
        {
            string[] lines = File.ReadAllLines(file);
            string first = lines.Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0 && !l.StartsWith("#"));
            if (first == null) return null;
            Match m = Regex.Match(first, @"^([\w.]+)\s*(\((.*)\))?\s*$");
            if (m.Success && IndexOfTopLevel(first, ": ") < 0)
            {
                Type type = ResolveType(m.Groups[1].Value) ?? throw new Exception(file + ": unknown type " + m.Groups[1].Value);
                Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                asset.name = path.Substring(path.LastIndexOf('/') + 1);
                foreach (var (field, value) in SplitValues(m.Groups[3].Value))
                {
                    try { SetMember(asset, field, value, null); }
                    catch (Exception e) { Debug.LogError(file + ": " + type.Name + "." + field + ": " + e.Message); }
                }
                return asset;
            }
            List<GameObject> roots = Build(file, false);
            return roots.Count > 0 ? roots[0] : null;
        }

        static List<Node> Parse(string[] lines, string file)
        {
            List<Node> roots = new List<Node>();
            List<(int indent, Node node)> stack = new List<(int, Node)>();
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i];
                string trimmed = raw.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                int indent = raw.Length - raw.TrimStart(' ').Length;
                Node node = ParseLine(trimmed, file, i + 1);
                while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent) stack.RemoveAt(stack.Count - 1);
                if (stack.Count == 0) roots.Add(node); else stack[stack.Count - 1].node.Children.Add(node);
                stack.Add((indent, node));
            }
            return roots;
        }

        static Node ParseLine(string line, string file, int lineNo)
        {
            Node node = new Node { Line = lineNo };
            int colon = IndexOfTopLevel(line, ": ");
            if (colon < 0 && line.EndsWith(":")) colon = line.Length - 1;
            string name = colon < 0 ? line : line.Substring(0, colon);
            string comps = colon < 0 ? "" : line.Substring(colon + 1).Trim();
            if (name.EndsWith("[inactive]")) { node.Inactive = true; name = name.Substring(0, name.Length - "[inactive]".Length); }
            node.Name = name.Trim();
            foreach (string part in SplitTopLevel(comps, ','))
            {
                string p = part.Trim();
                if (p.Length == 0) continue;
                int paren = p.IndexOf('(');
                if (paren < 0) { node.Components.Add((p, new List<(string, string)>())); continue; }
                int close = p.LastIndexOf(')');
                if (close < paren) throw new Exception(file + ":" + lineNo + ": missing ')'");
                node.Components.Add((p.Substring(0, paren).Trim(), SplitValues(p.Substring(paren + 1, close - paren - 1))));
            }
            return node;
        }

        static int IndexOfTopLevel(string s, string what)
        {
            int depth = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (depth == 0 && string.CompareOrdinal(s, i, what, 0, what.Length) == 0) return i;
            }
            return -1;
        }

        static List<string> SplitTopLevel(string s, char sep)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        /// <summary>"a=1; b=x; y" → (a,1), (b,"x; y"): a piece that isn't "name=" joins the value before it.</summary>
        static List<(string, string)> SplitValues(string s)
        {
            List<(string, string)> values = new List<(string, string)>();
            if (string.IsNullOrWhiteSpace(s)) return values;
            foreach (string piece in s.Split(';'))
            {
                Match m = Regex.Match(piece, @"^\s*(\w+)\s*=(.*)$");
                if (m.Success) values.Add((m.Groups[1].Value, m.Groups[2].Value.Trim()));
                else if (values.Count > 0) values[values.Count - 1] = (values[values.Count - 1].Item1, values[values.Count - 1].Item2 + ";" + piece);
            }
            return values;
        }

        static GameObject Create(Node n, Transform parent, bool inWorld, List<(Component, string, string, Node)> pending, string file)
        {
            GameObject go = new GameObject(n.Name, !(inWorld && parent == null), true);
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            go.m_ActiveSelf = !n.Inactive;
            foreach (var (typeName, values) in n.Components)
            {
                Type type = ResolveType(typeName);
                if (type == null) { Debug.LogError(file + ":" + n.Line + ": unknown component type " + typeName); continue; }
                Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
                foreach (var (field, value) in values)
                {
                    if (field == "tag" && c is Transform) go.tag = value;
                    else if (field == "layer" && c is Transform) go.layer = int.TryParse(value, out int l) ? l : LayerMask.NameToLayer(value);
                    else pending.Add((c, field, value, n));
                }
            }
            foreach (Node child in n.Children) Create(child, go.transform, inWorld, pending, file);
            return go;
        }

        /// <summary>Finds a component or asset type by simple name, or by full name where two share one.</summary>
        public static Type ResolveType(string name)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, List<Type>>();
                // The game's scripts, as Unity loads them: Assembly-CSharp.
                try { Assembly.Load("Assembly-CSharp"); } catch (IOException) { }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                    {
                        if (!typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) continue;
                        foreach (string key in new[] { t.Name, t.FullName.Replace('+', '.') })
                        {
                            if (!s_Types.TryGetValue(key, out var list)) s_Types[key] = list = new List<Type>();
                            if (!list.Contains(t)) list.Add(t);
                        }
                    }
                }
            }
            if (!s_Types.TryGetValue(name, out var found)) return null;
            if (found.Count > 1) throw new Exception("type name " + name + " is ambiguous: " + string.Join(", ", found.Select(t => t.FullName)));
            return found[0];
        }

        static void SetMember(object target, string name, string value, List<GameObject> roots)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                PropertyInfo p = t.GetProperty(name, F);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, roots));
                    return;
                }
                FieldInfo f = t.GetField(name, F);
                if (f != null && !f.IsInitOnly)
                {
                    f.SetValue(target, Convert(value, f.FieldType, roots));
                    return;
                }
            }
            throw new Exception("no field or property named " + name);
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        static float[] Numbers(string v) => v.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, Inv)).ToArray();

        static object Convert(string v, Type type, List<GameObject> roots)
        {
            if (type == typeof(string)) return v.Replace("\\n", "\n");
            if (type == typeof(bool)) return bool.Parse(v);
            if (type == typeof(int)) return int.Parse(v, Inv);
            if (type == typeof(long)) return long.Parse(v, Inv);
            if (type == typeof(short)) return short.Parse(v, Inv);
            if (type == typeof(byte)) return byte.Parse(v, Inv);
            if (type == typeof(float)) return float.Parse(v, Inv);
            if (type == typeof(double)) return double.Parse(v, Inv);
            if (type.IsEnum) return Enum.Parse(type, v.Replace('|', ','), true);
            if (type == typeof(Vector2)) { var n = Numbers(v); return new Vector2(n[0], n[1]); }
            if (type == typeof(Vector3)) { var n = Numbers(v); return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); }
            if (type == typeof(Vector4)) { var n = Numbers(v); return new Vector4(n[0], n[1], n[2], n[3]); }
            if (type == typeof(Color)) { var n = Numbers(v); return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f); }
            if (type == typeof(Rect)) { var n = Numbers(v); return new Rect(n[0], n[1], n[2], n[3]); }
            if (type == typeof(Quaternion)) { var n = Numbers(v); return n.Length == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(n[0], n[1], n[2]); }
            if (type == typeof(LayerMask)) return (LayerMask)int.Parse(v, Inv);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                string[] parts = v.Length == 0 ? new string[0] : v.Split(',');
                Array arr = Array.CreateInstance(et, parts.Length);
                for (int i = 0; i < parts.Length; i++) arr.SetValue(Convert(parts[i].Trim(), et, roots), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                if (v.Length > 0) foreach (string part in v.Split(',')) list.Add(Convert(part.Trim(), et, roots));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type) || type.IsInterface)
            {
                if (v == "null" || v.Length == 0) return null;
                if (v.StartsWith("@")) return Reference(v.Substring(1), type, roots);
                if (v.StartsWith("$")) return Resources.Load(v.Substring(1), type.IsInterface ? typeof(Object) : type);
                // A bare name for a Sprite, Texture, Material or other non-component asset type
                // yields a new, empty object that carries only that name. In Unity, a scene or
                // prefab reference points to the actual asset and loads its contents, such as the
                // image of a sprite or the shader and properties of a material.
                if (type == typeof(Sprite)) return new Sprite { name = v };
                if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D { name = v };
                if (type == typeof(Material)) return new Material { name = v };
                if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && !type.IsAbstract)
                {
                    Object o = (Object)Activator.CreateInstance(type, true);
                    o.name = v;
                    return o;
                }
            }
            if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                // A [Serializable] class: its public fields in order, separated by spaces.
                object o = Activator.CreateInstance(type);
                string[] parts = v.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                FieldInfo[] fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                for (int i = 0; i < parts.Length && i < fs.Length; i++) fs[i].SetValue(o, Convert(parts[i], fs[i].FieldType, roots));
                return o;
            }
            throw new Exception("can't read '" + v + "' as " + type.Name);
        }

        static object Reference(string path, Type type, List<GameObject> roots)
        {
            if (roots == null) throw new Exception("@ references need a view");
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject go = null;
            foreach (GameObject r in roots)
            {
                if (r.name != parts[0]) continue;
                Transform t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
                if (t != null) { go = t.gameObject; break; }
            }
            if (go == null && roots.Count > 0) go = roots[0].transform.Find(path)?.gameObject;
            if (go == null) throw new Exception("no object at @" + path);
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            Component c = go.GetComponent(type);
            if (c == null) throw new Exception("@" + path + " has no " + type.Name);
            return c;
        }
    }
}
