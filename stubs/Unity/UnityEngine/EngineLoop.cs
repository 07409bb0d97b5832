// Stand-in for the Unity player loop (Unity engine): the scene's objects and one call per frame.
// Stand-in only: the Player and tests drive it through RunFrame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> _objects = new List<GameObject>();          // scene objects, creation order
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> _loadOps = new List<AsyncOperation>();
        static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        static string _pendingLevel;
        static int _assetDepth;
        static int _cloneDepth;
        static bool _inFrame;

        // Set by the Player/test; a level load calls it with the level name after the old roots are
        // gone and loadedLevelName is set.
        public static Action<string> SceneHook;

        // Set by Application.Quit.
        public static bool QuitRequested { get; private set; }

        internal static bool BuildingAssets
        {
            get { return _assetDepth > 0; }
        }

        internal static bool Cloning
        {
            get { return _cloneDepth > 0; }
        }

        internal static bool InFrame
        {
            get { return _inFrame; }
        }

        internal static void BeginAssets()
        {
            _assetDepth++;
        }

        internal static void EndAssets()
        {
            _assetDepth--;
        }

        internal static void BeginClone()
        {
            _cloneDepth++;
        }

        internal static void EndClone()
        {
            _cloneDepth--;
        }

        // One frame: Time, Awake/OnEnable of newly active, Start of new, Update, invokes and coroutines due,
        // LateUpdate, OnGUI, WaitForEndOfFrame, end-of-frame destroys, then a pending level load.
        public static void RunFrame(float deltaTime)
        {
            _inFrame = true;
            try
            {
                // Frame time is whatever the caller passes as deltaTime, so a test can step any
                // amount per frame; Unity measures it with a clock.
                Time.Advance(deltaTime);
                RunPosted();
                foreach (GameObject go in _objects.ToArray())
                {
                    if (!go._destroyed && go._transform._parent == null)
                    {
                        RefreshActive(go);
                    }
                }
                RunStarts();
                RunMessage("Update");
                Scheduler.RunInvokes();
                Scheduler.RunCoroutines(false);
                RunMessage("LateUpdate");
                // OnGUI goes out once per frame here, while Unity sends it several times a frame
                // (a layout pass, a repaint and one per input event); this loop also sends no
                // FixedUpdate, which Unity runs on its fixed timestep.
                RunMessage("OnGUI");
                Scheduler.RunCoroutines(true);
                RunDestroys();
                RunLevelLoad();
                Input.EndFrame();
            }
            finally
            {
                _inFrame = false;
            }
        }

        // Start of the scripts that have not started. The Player also calls it before its input step, as
        // Unity starts new objects before the frame's input reaches them.
        public static void RunStarts()
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._started && Runnable(mb))
                {
                    mb._started = true;
                    object r = Messages.CallMessage(mb, "Start");
                    IEnumerator routine = r as IEnumerator;
                    if (routine != null && !mb._destroyed)
                    {
                        Scheduler.StartCoroutine(mb, routine);
                    }
                }
            }
        }

        // For tests: destroy every object (DontDestroyOnLoad ones too) and reset the engine's state.
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go._destroyed && go._transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _behaviours.Clear();
            _destroyQueue.Clear();
            _loadOps.Clear();
            _pendingLevel = null;
            Action dropped;
            while (_posted.TryDequeue(out dropped))
            {
            }
            Scheduler.Clear();
            QuitRequested = false;
            Application._logCallback = null;
            Application.loadedLevelName = "";
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
        }

        // Messages from outside the frame (native callbacks), delivered at the start of the next frame.
        internal static void Post(Action message)
        {
            _posted.Enqueue(message);
        }

        static void RunPosted()
        {
            int n = _posted.Count;
            Action a;
            while (n-- > 0 && _posted.TryDequeue(out a))
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._enabled && mb._awoken && mb._gameObject != null && mb._gameObject._activeState;
        }

        static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._started && Runnable(mb))
                {
                    Messages.CallMessage(mb, message);
                }
            }
        }

        // ---- scene registry and activation ----

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
            go._activeState = !go._building;
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            GameObject go = c._gameObject;
            if (mb == null || go._asset)
            {
                return;
            }
            _behaviours.Add(mb);
            if (go._activeState)
            {
                Wake(mb);
            }
        }

        // After cloning: the clone's scripts join the scene.
        internal static void AddClonedBehaviours(GameObject go)
        {
            if (go._asset)
            {
                return;
            }
            foreach (Component c in go._components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    _behaviours.Add(mb);
                }
            }
        }

        // A tree that becomes an asset (a prefab handed to Resources): out of the scene, no messages.
        internal static void MakeAsset(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
            {
                if (go._asset)
                {
                    continue;
                }
                go._asset = true;
                go._activeState = false;
                _objects.Remove(go);
                foreach (Component c in go._components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        Forget(mb);
                    }
                }
            }
        }

        internal static void ParentChanged(GameObject go)
        {
            RefreshActive(go);
        }

        // Sends Awake/OnEnable or OnDisable over a subtree whose activeInHierarchy may have changed.
        internal static void RefreshActive(GameObject go)
        {
            if (go == null || go._destroyed)
            {
                return;
            }
            bool active = !go._asset && !go._building && !go._destroying && go.activeInHierarchy;
            if (active != go._activeState || active)
            {
                go._activeState = active;
                foreach (Component c in go._components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb._destroyed)
                    {
                        continue;
                    }
                    if (go._activeState)
                    {
                        Wake(mb);
                    }
                    else
                    {
                        Sleep(mb);
                    }
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                RefreshActive(child.gameObject);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Messages.CallMessage(mb, "Awake");
            }
            if (mb._enabled && !mb._onEnabled && !mb._destroyed && mb._gameObject._activeState)
            {
                mb._onEnabled = true;
                Messages.CallMessage(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Messages.CallMessage(mb, "OnDisable");
            }
            Scheduler.StopAll(mb);
        }

        // The behaviour stops running: its coroutines and invokes end, Update no longer reaches it.
        static void Forget(MonoBehaviour mb)
        {
            Scheduler.StopAll(mb);
            Scheduler.CancelInvoke(mb, null);
            _behaviours.Remove(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb._gameObject == null || !mb._gameObject._activeState || !mb._awoken || mb._destroyed)
            {
                return;
            }
            if (mb._enabled && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Messages.CallMessage(mb, "OnEnable");
            }
            else if (!mb._enabled && mb._onEnabled)
            {
                mb._onEnabled = false;
                Messages.CallMessage(mb, "OnDisable");
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 100 && _destroyQueue.Count > 0; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = _destroyQueue.Count - 1; i >= 0; i--)
                {
                    if (_destroyQueue[i].Value <= Time.time)
                    {
                        due.Insert(0, _destroyQueue[i].Key);
                        _destroyQueue.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    break;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (!go._destroying)
                {
                    DestroyTree(go);
                }
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                DestroyComponent(c);
                return;
            }
            obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    Messages.CallMessage(mb, "OnDisable");
                }
                if (mb._awoken)
                {
                    Messages.CallMessage(mb, "OnDestroy");
                }
                Forget(mb);
            }
            if (c._gameObject != null)
            {
                c._gameObject._components.Remove(c);
            }
            c._destroyed = true;
        }

        static void DestroyTree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
            {
                go._destroying = true;
            }
            foreach (GameObject go in tree)
            {
                go._activeState = false;
                foreach (Component c in go._components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb._onEnabled)
                    {
                        mb._onEnabled = false;
                        Messages.CallMessage(mb, "OnDisable");
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb._awoken && !mb._destroyed)
                    {
                        Messages.CallMessage(mb, "OnDestroy");
                    }
                }
            }
            Transform parent = root._transform._parent;
            if (parent != null)
            {
                parent._children.Remove(root._transform);
                root._transform._parent = null;
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go._components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        Forget(mb);
                    }
                    c._destroyed = true;
                }
                go._destroyed = true;
                _objects.Remove(go);
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go._transform._children.ToArray())
            {
                Collect(child.gameObject, list);
            }
        }

        // ---- level load and quit ----

        internal static void RequestLoad(string levelName, AsyncOperation op)
        {
            _pendingLevel = levelName;
            if (op != null)
            {
                _loadOps.Add(op);
            }
        }

        static void RunLevelLoad()
        {
            if (_pendingLevel == null)
            {
                return;
            }
            string level = _pendingLevel;
            _pendingLevel = null;
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go._destroyed && go._transform._parent == null && !go._dontDestroy)
                {
                    DestroyNow(go);
                }
            }
            Application.loadedLevelName = level;
            Debug.Log("Loaded level " + level);
            // This load reads no scene data and sends no OnLevelWasLoaded, which Unity 4 sends to
            // scripts after a level loads.
            if (SceneHook != null)
            {
                try
                {
                    SceneHook(level);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            // Async loads finish in the same RunFrame that removes the old roots, just like
            // LoadLevel; a Unity async load runs over several frames.
            foreach (AsyncOperation op in _loadOps.ToArray())
            {
                op.Complete();
            }
            _loadOps.Clear();
        }

        internal static void RequestQuit()
        {
            if (QuitRequested)
            {
                return;
            }
            // Frames keep running after Quit until whoever calls RunFrame checks QuitRequested; a
            // Unity player stops.
            QuitRequested = true;
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && mb._awoken)
                {
                    Messages.CallMessage(mb, "OnApplicationQuit");
                }
            }
        }

        // ---- lookups ----

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in _objects)
            {
                if (go._destroyed || go.name != parts[0] || !go.activeInHierarchy)
                {
                    continue;
                }
                if (fromRoot && go._transform._parent != null)
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                Transform t = go._transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        internal static GameObject[] FindWithTag(string tag)
        {
            // A tag that no object carries gives an empty array here; Unity throws for a tag that
            // is not defined.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in _objects)
            {
                if (!go._destroyed && go.tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        internal static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in _objects)
            {
                if (go._destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    list.Add(go);
                }
                foreach (Component c in go._components)
                {
                    if (type.IsInstanceOfType(c) && !c._destroyed)
                    {
                        list.Add(c);
                    }
                }
            }
            return list.ToArray();
        }
    }
}
