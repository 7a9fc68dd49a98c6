// Stand-in for Behavior Designer 1.5's ExternalBehavior: a behaviour tree kept as an asset. Here
// the tree is text in the field `tree`, read when a Behavior starts it; Instantiate copies it.
//
// The asset is Assets/Resources/AIManager/<name>.txt, one line (Resources.Load reads an asset's
// first line, and the line may hold no ':' and no ';'):
//   ExternalBehavior(tree=TASK)
// where a TASK is
//   TypeName(field=value, field=value)[TASK, TASK]
// - TypeName: a Task class by its simple name, or its full name where two share one (the game's
//   tasks, BD's Sequence and Selector).
// - (...) sets the task's public or [SerializeField] fields, or FriendlyName; leave it out when
//   there is none. A value runs to the next ',' or ')': numbers, true/false, an enum member's
//   name, text; an array's items are separated by spaces.
// - [...] lists a parent task's children in order, separated by commas or spaces.
// Example:
//   ExternalBehavior(tree=Sequence[UpBaseLvAction(waitDurationBefore=5), ExtRandomSwitch(rangeNumArr=0 50 100)[UseCardAction(cardIDArr=3, useCardActionType=Attack), UseMagicAction(cardIDArr=101, seCardActionType=Defend)]])
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    public class ExternalBehavior : ScriptableObject
    {
        public string tree = "";

        static Dictionary<string, List<Type>> s_TaskTypes;

        /// <summary>A new set of tasks as the text describes them.</summary>
        internal Task BuildTree()
        {
            string s = tree ?? "";
            int i = 0;
            Task root = ParseTask(s, ref i);
            Skip(s, ref i);
            if (i < s.Length) throw new Exception("unexpected '" + s.Substring(i) + "'");
            return root;
        }

        static void Skip(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static string Word(string s, ref int i)
        {
            Skip(s, ref i);
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.')) i++;
            if (i == start) throw new Exception(i < s.Length ? "unexpected '" + s.Substring(i) + "'" : "unexpected end");
            return s.Substring(start, i - start);
        }

        static Task ParseTask(string s, ref int i)
        {
            string name = Word(s, ref i);
            Task task = (Task)Activator.CreateInstance(TaskType(name), true);
            Skip(s, ref i);
            if (i < s.Length && s[i] == '(')
            {
                i++;
                while (true)
                {
                    Skip(s, ref i);
                    if (i < s.Length && s[i] == ')') { i++; break; }
                    string field = Word(s, ref i);
                    Skip(s, ref i);
                    if (i >= s.Length || s[i] != '=') throw new Exception(name + "." + field + ": '=' expected");
                    int start = ++i;
                    while (i < s.Length && s[i] != ',' && s[i] != ')') i++;
                    if (i >= s.Length) throw new Exception(name + ": ')' expected");
                    SetField(task, field, s.Substring(start, i - start).Trim());
                    if (s[i] == ',') i++;
                }
                Skip(s, ref i);
            }
            if (i < s.Length && s[i] == '[')
            {
                if (!(task is ParentTask parent)) throw new Exception(name + " is not a parent task");
                i++;
                while (true)
                {
                    Skip(s, ref i);
                    if (i >= s.Length) throw new Exception(name + ": ']' expected");
                    if (s[i] == ']') { i++; break; }
                    if (s[i] == ',') { i++; continue; }
                    parent.Children.Add(ParseTask(s, ref i));
                }
            }
            return task;
        }

        static Type TaskType(string name)
        {
            if (s_TaskTypes == null)
            {
                s_TaskTypes = new Dictionary<string, List<Type>>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types)
                    {
                        if (!typeof(Task).IsAssignableFrom(t) || t.IsAbstract) continue;
                        foreach (string key in new[] { t.Name, t.FullName })
                        {
                            if (!s_TaskTypes.TryGetValue(key, out List<Type> list)) s_TaskTypes[key] = list = new List<Type>();
                            if (!list.Contains(t)) list.Add(t);
                        }
                    }
                }
            }
            if (!s_TaskTypes.TryGetValue(name, out List<Type> found)) throw new Exception("unknown task " + name);
            if (found.Count > 1) throw new Exception("task name " + name + " is ambiguous: " + string.Join(", ", found.Select(t => t.FullName)));
            return found[0];
        }

        static void SetField(Task task, string name, string value)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = task.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, F);
                if (f != null && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                {
                    f.SetValue(task, Convert(value, f.FieldType));
                    return;
                }
            }
            if (name == nameof(Task.FriendlyName)) { task.FriendlyName = value; return; }
            throw new Exception(task.GetType().Name + " has no field " + name);
        }

        static object Convert(string v, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return v;
            if (type == typeof(bool)) return bool.Parse(v);
            if (type.IsEnum) return Enum.Parse(type, v.Replace('|', ','), true);
            if (type.IsArray)
            {
                string[] parts = v.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Array arr = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) arr.SetValue(Convert(parts[i], type.GetElementType()), i);
                return arr;
            }
            if (type.IsPrimitive) return System.Convert.ChangeType(v, type, inv);
            throw new Exception("can't read '" + v + "' as " + type.Name);
        }
    }
}
