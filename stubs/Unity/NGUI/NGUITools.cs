// Stand-in for NGUI's NGUITools (Unity UI plug-in): helpers to add children, send messages to the scene,
// destroy objects and play sounds.
using UnityEngine;

public static class NGUITools
{
    // A new empty GameObject under parent, at the parent's origin.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    // A clone of prefab under parent, at the parent's origin (the clone is named "<prefab>(Clone)").
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    // A new GameObject under parent, named after T, carrying a new T.
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null)
        {
            return;
        }
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    // Sends the message to every active GameObject of the scene.
    public static void Broadcast(string funcName)
    {
        Broadcast(funcName, null);
    }

    public static void Broadcast(string funcName, object param)
    {
        Object[] all = Object.FindObjectsOfType(typeof(GameObject));
        foreach (Object o in all)
        {
            GameObject go = (GameObject)o;
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // Destroys obj at the end of the frame (a Transform: its GameObject); a GameObject leaves its parent at once.
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        if (obj is Transform)
        {
            obj = ((Transform)obj).gameObject;
        }
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        Object.Destroy(obj);
    }

    // The widgets under go would look for their panel again; nothing is drawn here, so nothing changes.
    public static void MarkParentAsChanged(GameObject go)
    {
    }

    // No sound device: the clip is logged.
    public static void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            Debug.Log("NGUITools.PlaySound " + clip.name);
        }
    }

    // A random integer from min to max, both included.
    public static int RandomRange(int min, int max)
    {
        if (min == max)
        {
            return min;
        }
        return Random.Range(min, max + 1);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }
}
