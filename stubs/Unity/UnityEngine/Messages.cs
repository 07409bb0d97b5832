// Stand-in for Unity's script messaging (Unity engine internals): engine messages and SendMessage
// reach public or private instance methods found by name, walking base classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<string, MethodInfo[]> _cache = new Dictionary<string, MethodInfo[]>();
        static readonly object _lock = new object();

        // Methods named `name` with 0 or 1 parameter, most derived class first.
        static MethodInfo[] Candidates(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            lock (_lock)
            {
                MethodInfo[] found;
                if (_cache.TryGetValue(key, out found))
                {
                    return found;
                }
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                            && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                _cache[key] = found;
                return found;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            foreach (MethodInfo m in Candidates(type, name))
            {
                if (m.GetParameters().Length == paramCount)
                {
                    return m;
                }
            }
            return null;
        }

        // The method a SendMessage with this value reaches, and its arguments.
        static MethodInfo Pick(Type type, string name, object value, out object[] args)
        {
            MethodInfo[] all = Candidates(type, name);
            args = null;
            if (value != null)
            {
                foreach (MethodInfo m in all)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value))
                    {
                        args = new object[] { value };
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in all)
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            if (value == null)
            {
                foreach (MethodInfo m in all)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
                    return m;
                }
            }
            return null;
        }

        // Calls a script method; an exception is logged and the caller goes on.
        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // An engine message (Awake, Start, Update...): parameterless, if the script has it.
        internal static object CallMessage(MonoBehaviour target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            return m == null ? null : Call(target, m, null);
        }

        // Delivers to every script of one object; returns how many received it.
        static int Deliver(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return 0;
            }
            int count = 0;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb._destroyed)
                {
                    continue;
                }
                object[] args;
                MethodInfo m = Pick(mb.GetType(), name, value, out args);
                if (m != null)
                {
                    count++;
                    // A method returning IEnumerator runs as a coroutine, as in Unity.
                    IEnumerator routine = Call(mb, m, args) as IEnumerator;
                    if (routine != null && !mb._destroyed)
                    {
                        Scheduler.StartCoroutine(mb, routine);
                    }
                }
            }
            return count;
        }

        static void Require(int count, string name, SendMessageOptions options)
        {
            if (count == 0 && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
        {
            Require(Deliver(go, name, value), name, options);
        }
    }
}
