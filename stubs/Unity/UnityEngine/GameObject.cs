// Stand-in for UnityEngine.GameObject (Unity engine): a named node of the scene carrying components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _asset;        // an asset (Resources placeholder / prefab): not in the scene
        internal bool _activeState;  // activeInHierarchy as the scripts last saw it (OnEnable/OnDisable sent)
        internal bool _dontDestroy;
        internal bool _building;     // being cloned: no messages yet
        internal bool _destroying;   // OnDisable/OnDestroy being sent
        string _goName;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            _goName = name ?? "";
            _asset = EngineLoop.BuildingAssets;
            _building = EngineLoop.Cloning;
            _transform = new Transform();
            _transform.Attach(this);
            _components.Add(_transform);
            if (!_asset)
            {
                EngineLoop.Register(this);
            }
        }

        internal override string GetName()
        {
            return _goName;
        }

        internal override void SetName(string value)
        {
            _goName = value ?? "";
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is stored here, unlike Unity, which throws a UnityException when the tag
            // is not defined in the Tag Manager.
            set { _tag = value; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = _transform;
                while (t != null)
                {
                    if (!t.gameObject._activeSelf)
                    {
                        return false;
                    }
                    t = t.parent;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            EngineLoop.RefreshActive(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type");
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AddComponentInstance(c);
            return c;
        }

        // Unity 4: AddComponent("ClassName") finds the script class by its name.
        public Component AddComponent(string className)
        {
            Type t = TypeFinder.FindComponentType(className);
            if (t == null)
            {
                Debug.LogWarning("AddComponent: can't add component '" + className + "' because the class doesn't exist");
                return null;
            }
            return AddComponent(t);
        }

        internal void AddComponentInstance(Component c)
        {
            c.Attach(this);
            _components.Add(c);
            if (!_building)
            {
                RequireComponent.AddRequired(this, c.GetType());
                EngineLoop.ComponentAdded(c);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T && !c._destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T && !c._destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return _transform.FindInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _transform.FindAllInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _transform.FindAllInChildren<T>(includeInactive);
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(this, methodName, value, options);
        }

        // ---- lookup ----

        public static GameObject Find(string name)
        {
            return EngineLoop.Find(name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineLoop.FindWithTag(tag);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
