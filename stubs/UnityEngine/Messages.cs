// Stand-in for Unity's message dispatch (engine not available here): SendMessage/BroadcastMessage and lifecycle calls by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    // Host-side: finds and calls message methods (any visibility, declared on the type or a base type).
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, MethodInfo[]> candidates = new Dictionary<string, MethodInfo[]>();

        internal static MethodInfo FindParameterless(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        // Methods of that name taking no parameter or one, most derived first.
        private static MethodInfo[] Candidates(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MethodInfo[] found;
            if (!candidates.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                candidates[key] = found;
            }
            return found;
        }

        // Calls the message on every MonoBehaviour of an active object (disabled behaviours too, as Unity).
        internal static bool SendToObject(GameObject go, string methodName, object value)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    received |= SendToComponent(c, methodName, value);
                }
            }
            return received;
        }

        internal static bool SendToComponent(Component c, string methodName, object value)
        {
            MethodInfo[] methods = Candidates(c.GetType(), methodName);
            if (methods.Length == 0)
            {
                return false;
            }
            MethodInfo chosen = null;
            object[] args = null;
            // A one-parameter method that takes the value wins, then a parameterless one, then a
            // one-parameter method given null (its default value when it has one).
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
                {
                    chosen = m;
                    args = new[] { value };
                    break;
                }
            }
            if (chosen == null)
            {
                foreach (MethodInfo m in methods)
                {
                    if (m.GetParameters().Length == 0)
                    {
                        chosen = m;
                        break;
                    }
                }
            }
            if (chosen == null && value == null)
            {
                ParameterInfo p = methods[0].GetParameters()[0];
                chosen = methods[0];
                object arg = p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);
                args = new[] { arg };
            }
            if (chosen == null)
            {
                Debug.LogError("Failed to call function " + methodName + " of class " + c.GetType().Name
                    + "\nCalling function " + methodName + " with the wrong type of parameter: " + value.GetType().Name);
                return true;
            }
            Invoke(c, chosen, args);
            return true;
        }

        // Calls a method the way Unity calls messages: an exception is logged and the loop goes on; a
        // returned IEnumerator runs as a coroutine.
        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            if (result is IEnumerator routine && c is MonoBehaviour mb && m.ReturnType != typeof(void))
            {
                mb.StartCoroutine(routine);
            }
            return result;
        }
    }
}
