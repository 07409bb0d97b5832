// Stand-in for UnityEngine.Resources (Unity engine): the game's prefabs and art are not in the project.
// A load first asks Provider (set by the Player or a test to supply a built prefab); otherwise it
// returns a blank placeholder named after the asset. The same path and type give the same asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        // Stand-in: (path, type asked) -> asset, or null for a blank placeholder. GameObjects made
        // while it runs are assets (not in the scene); a GameObject it returns is taken out of the scene.
        public static Func<string, Type, Object> Provider;

        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string key = path + "|" + type.FullName;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && cached != null)
            {
                return cached;
            }
            Object asset = null;
            EngineLoop.BeginAssets();
            try
            {
                if (Provider != null)
                {
                    asset = Fit(Provider(path, type), type);
                }
                if (asset == null)
                {
                    asset = Placeholder(path, type);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                asset = Placeholder(path, type);
            }
            finally
            {
                EngineLoop.EndAssets();
            }
            GameObject go = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
            if (go != null)
            {
                EngineLoop.MakeAsset(go.transform.root.gameObject);
            }
            _cache[key] = asset;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ClearCache()
        {
            _cache.Clear();
        }

        // The provider's answer as the type asked (a component of a returned GameObject), or null.
        static Object Fit(Object found, Type type)
        {
            if (found == null)
            {
                return null;
            }
            if (type.IsInstanceOfType(found))
            {
                return found;
            }
            GameObject go = found as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        static Object Placeholder(string path, Type type)
        {
            string name = path ?? "";
            int slash = name.LastIndexOf('/');
            if (slash >= 0)
            {
                name = name.Substring(slash + 1);
            }
            if (type == typeof(Object))
            {
                type = Guess(path ?? "");
            }
            Object asset;
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject holder = new GameObject(name);
                asset = holder.AddComponent(type);
            }
            else if (type == typeof(GameObject))
            {
                asset = new GameObject(name);
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                asset = new Texture2D(2, 2);
            }
            else if (type == typeof(TextAsset))
            {
                asset = new TextAsset();
            }
            else
            {
                try
                {
                    asset = (Object)Activator.CreateInstance(type, true);
                }
                catch (Exception)
                {
                    asset = new Object();
                }
            }
            asset.name = name;
            return asset;
        }

        // An untyped load: the kind of asset the folder holds.
        static Type Guess(string path)
        {
            string p = path.ToLowerInvariant();
            if (p.StartsWith("prefabs/"))
            {
                return typeof(GameObject);
            }
            if (p.Contains("texture") || p.Contains("sprite") || p.Contains("image") || p.Contains("icon"))
            {
                return typeof(Texture2D);
            }
            if (p.Contains("sound") || p.Contains("audio") || p.Contains("music"))
            {
                return typeof(AudioClip);
            }
            if (p.Contains("font"))
            {
                return typeof(Font);
            }
            return typeof(GameObject);
        }
    }
}
