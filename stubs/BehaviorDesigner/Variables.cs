// Stand-in for Behavior Designer 1.5's shared variables: SharedVariable, SharedVariable<T>,
// SharedBool, SharedInt and GlobalVariables.Instance (the tree-wide variables by name). The
// editor's global-variables asset isn't here: SetVariableValue makes a variable of the value's
// type (bool, int) the first time a name is set.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
        public override void SetValue(object value) => Value = (T)value;
    }

    public class SharedBool : SharedVariable<bool> { }
    public class SharedInt : SharedVariable<int> { }

    public class GlobalVariables : ScriptableObject
    {
        static GlobalVariables s_Instance;
        readonly Dictionary<string, SharedVariable> m_Variables = new Dictionary<string, SharedVariable>();

        public static GlobalVariables Instance => s_Instance != null ? s_Instance : (s_Instance = CreateInstance<GlobalVariables>());

        /// <summary>The variable of that name, or null.</summary>
        public SharedVariable GetVariable(string name) => m_Variables.TryGetValue(name, out SharedVariable v) ? v : null;

        public void SetVariableValue(string name, object value)
        {
            SharedVariable v = GetVariable(name);
            if (v == null)
            {
                if (value is bool) v = new SharedBool();
                else if (value is int) v = new SharedInt();
                else { Debug.LogError("No global variable named " + name); return; }
                m_Variables[name] = v;
            }
            v.SetValue(value);
        }
    }
}
