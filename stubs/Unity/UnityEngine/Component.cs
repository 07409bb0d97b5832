// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): parts attached to a GameObject.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        internal void Attach(GameObject go)
        {
            _gameObject = go;
        }

        internal override string GetName()
        {
            return _gameObject != null ? _gameObject.name : "";
        }

        internal override void SetName(string value)
        {
            if (_gameObject != null)
            {
                _gameObject.name = value;
            }
        }

        public GameObject gameObject
        {
            // Destroy leaves _gameObject set, so a destroyed component still returns its old
            // object here; Unity throws MissingReferenceException instead.
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject != null ? _gameObject.transform : null; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        // Unity 4 shortcut properties.
        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }
    }
}
