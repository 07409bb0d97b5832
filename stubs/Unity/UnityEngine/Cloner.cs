// Stand-in for Unity's Object.Instantiate (Unity engine internals): copies a GameObject tree with its
// components; references that point inside the copied tree are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo Memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                return CloneAsset(original);
            }
            GameObject source = go ?? comp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            List<GameObject> made = new List<GameObject>();
            GameObject root;
            EngineLoop.BeginClone();
            try
            {
                root = CopyTree(source, map, pairs, made);
            }
            finally
            {
                EngineLoop.EndClone();
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFields(p.Key, p.Value, map);
            }
            root.name = source.name + "(Clone)";
            Transform st = source.transform;
            if (st.parent != null)
            {
                root.transform.localPosition = st.position;
                root.transform.localRotation = st.rotation;
                root.transform.localScale = st.lossyScale;
            }
            foreach (GameObject m in made)
            {
                m._building = false;
                EngineLoop.AddClonedBehaviours(m);
            }
            EngineLoop.RefreshActive(root);
            return go != null ? (Object)root : map[comp];
        }

        static Object CloneAsset(Object original)
        {
            // Non-scene objects are copied member by member here, so any reference-typed field is
            // shared by the original and the copy; Unity's Instantiate gives the clone its own
            // data.
            Object copy = (Object)Memberwise.Invoke(original, null);
            copy._id = new Object()._id;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs, List<GameObject> made)
        {
            GameObject dst = new GameObject(src.name);
            made.Add(dst);
            dst.tag = src.tag;
            dst._activeSelf = src._activeSelf;
            dst._transform.CopyLocal(src._transform);
            map[src] = dst;
            map[src._transform] = dst._transform;
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.AddComponentInstance(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src._transform._children)
            {
                if (child._destroyed)
                {
                    continue;
                }
                GameObject childCopy = CopyTree(child.gameObject, map, pairs, made);
                childCopy._transform._parent = dst._transform;
                dst._transform._children.Add(childCopy._transform);
            }
            return dst;
        }

        // Copies the component's fields as Unity's serializer would carry them: values, strings and
        // object references always; lists/arrays of serialized fields as new collections (a list's
        // [Serializable] items copied); other private references keep the fresh instance's own value;
        // delegates are not copied.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Behaviour sb = src as Behaviour;
            if (sb != null)
            {
                ((Behaviour)dst)._enabled = sb._enabled;
            }
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                    object value = f.GetValue(src);
                    Type ft = f.FieldType;
                    if (value is Object)
                    {
                        f.SetValue(dst, Remap((Object)value, map));
                    }
                    else if (ft.IsValueType || ft == typeof(string))
                    {
                        f.SetValue(dst, value);
                    }
                    else if (!serialized)
                    {
                        continue;
                    }
                    else if (value == null)
                    {
                        f.SetValue(dst, null);
                    }
                    else if (value is Array)
                    {
                        // Array.Clone copies elements shallowly, so [Serializable] class items in
                        // an array stay shared with the original, unlike list items, which go
                        // through CopyItem; Unity's serializer makes fresh items in both cases.
                        Array a = (Array)((Array)value).Clone();
                        for (int i = 0; i < a.Length; i++)
                        {
                            Object o = a.GetValue(i) as Object;
                            if (!ReferenceEquals(o, null))
                            {
                                a.SetValue(Remap(o, map), i);
                            }
                        }
                        f.SetValue(dst, a);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList list = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in (IList)value)
                        {
                            list.Add(item is Object ? Remap((Object)item, map) : CopyItem(item, map));
                        }
                        f.SetValue(dst, list);
                    }
                    else
                    {
                        // A serialized field of any other reference type, such as a [Serializable]
                        // class or a dictionary, gets the very same instance as the original here;
                        // Unity copies [Serializable] class fields into new objects and does not
                        // carry dictionaries.
                        f.SetValue(dst, value);
                    }
                }
            }
        }

        // An item of a list: a [Serializable] class (an EventDelegate) is copied, its references pointed at
        // the copies; anything else is kept.
        static object CopyItem(object item, Dictionary<Object, Object> map)
        {
            if (item == null || item.GetType().IsValueType || !item.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                return item;
            }
            object copy = Memberwise.Invoke(item, null);
            foreach (FieldInfo f in item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.GetValue(item) is Object)
                {
                    f.SetValue(copy, Remap((Object)f.GetValue(item), map));
                }
            }
            return copy;
        }

        static Object Remap(Object o, Dictionary<Object, Object> map)
        {
            Object r;
            return map.TryGetValue(o, out r) ? r : o;
        }
    }

    // Finds a script class by its simple name in the loaded assemblies (AddComponent("Name")).
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> _cache = new Dictionary<string, Type>();

        internal static Type FindComponentType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            lock (_cache)
            {
                Type found;
                if (_cache.TryGetValue(name, out found) && found != null)
                {
                    return found;
                }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                if (found != null)
                {
                    _cache[name] = found;
                }
                return found;
            }
        }
    }
}
