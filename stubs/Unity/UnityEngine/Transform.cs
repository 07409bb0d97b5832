// Stand-in for UnityEngine.Transform (Unity engine): position/rotation/scale and the parent/children tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        // ---- tree ----

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent || p == this)
            {
                return;
            }
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("SetParent: a transform can't become a child of its own child");
                return;
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = p;
            if (p != null)
            {
                p._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                _localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            EngineLoop.ParentChanged(gameObject);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws ArgumentOutOfRangeException from the list here, where
            // Unity throws a UnityException.
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            // A copy, so a loop may destroy or move children.
            return new List<Transform>(_children).GetEnumerator();
        }

        /// <summary>
        /// Internal here but public in Unity; as in Unity, it is also true for the transform
        /// itself.
        /// </summary>
        internal bool IsChildOf(Transform p)
        {
            Transform t = this;
            while (t != null)
            {
                if (t == p)
                {
                    return true;
                }
                t = t._parent;
            }
            return false;
        }

        // Find a child by name, or by path "a/b/c" (inactive children too).
        public Transform Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform found = null;
                foreach (Transform c in t._children)
                {
                    if (c.gameObject.name == part && !c._destroyed)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        // ---- world values, from the parent chain ----

        public Vector3 position
        {
            get { return _parent != null ? _parent.TransformPoint(_localPosition) : _localPosition; }
            set { _localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return _parent != null ? _parent.rotation * _localRotation : _localRotation; }
            set { _localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value; }
        }

        /// <summary>
        /// Internal here but public in Unity; it multiplies the local scales up the parent chain
        /// and ignores rotation, which Unity's lossyScale takes into account.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = _localScale;
                Transform t = _parent;
                while (t != null)
                {
                    s = Vector3.Scale(s, t._localScale);
                    t = t._parent;
                }
                return s;
            }
        }

        /// <summary>
        /// Internal here, while Unity's TransformPoint and InverseTransformPoint are public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = _localRotation * Vector3.Scale(p, _localScale) + _localPosition;
            return _parent != null ? _parent.TransformPoint(v) : v;
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = _parent != null ? _parent.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(_localRotation) * (v - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        // ---- moves ----

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self)
            {
                _localRotation = _localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        // ---- component searches over the tree ----

        internal T FindInChildren<T>()
        {
            if (!gameObject.activeInHierarchy)
            {
                return default(T);
            }
            T own = gameObject.GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform c in _children)
            {
                T found = c.FindInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        internal T[] FindAllInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return;
            }
            list.AddRange(gameObject.GetComponents<T>());
            foreach (Transform c in _children)
            {
                c.CollectInChildren(list, includeInactive);
            }
        }

        internal void CopyLocal(Transform from)
        {
            _localPosition = from._localPosition;
            _localRotation = from._localRotation;
            _localScale = from._localScale;
        }
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }
}
