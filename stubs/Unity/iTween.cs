// Stand-in for iTween (Unity animation plug-in): moves, rotates and scales a GameObject's transform to a
// target value over "time" seconds (after "delay"), then sends "oncomplete" to "oncompletetarget" (or the
// moved object) with "oncompleteparams". The motion is linear whatever the ease type. Keys are read without
// regard to case ("EaseType" = "easetype").
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
    }

    enum Kind
    {
        Move,
        Rotate,
        Scale,
    }

    Kind kind;
    bool isLocal;
    float time;
    float delay;
    float elapsed;
    Vector3 start;
    Vector3 end;
    bool started;
    // Which axes the tween drives (the others keep their value).
    bool driveX;
    bool driveY;
    bool driveZ;
    string onComplete;
    GameObject onCompleteTarget;
    object onCompleteParams;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        Hashtable a = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args)
        {
            a[e.Key] = e.Value;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        // MoveTo is in world space unless "islocal"; rotation and scale here are always local values.
        tween.isLocal = kind != Kind.Move || (a.ContainsKey("islocal") && (bool)a["islocal"]);
        tween.time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
        tween.delay = a.ContainsKey("delay") ? Convert.ToSingle(a["delay"]) : 0f;
        tween.onComplete = a["oncomplete"] as string;
        tween.onCompleteTarget = a.ContainsKey("oncompletetarget") ? (GameObject)a["oncompletetarget"] : target;
        tween.onCompleteParams = a["oncompleteparams"];

        string whole = kind == Kind.Move ? "position" : kind == Kind.Rotate ? "rotation" : "scale";
        // Only a Vector3 counts; real iTween also takes a Transform for this key, which here falls
        // through to the x, y and z keys.
        if (a.ContainsKey(whole) && a[whole] is Vector3)
        {
            tween.end = (Vector3)a[whole];
            tween.driveX = tween.driveY = tween.driveZ = true;
        }
        else
        {
            tween.end = new Vector3(Axis(a, "x"), Axis(a, "y"), Axis(a, "z"));
            tween.driveX = a.ContainsKey("x");
            tween.driveY = a.ContainsKey("y");
            tween.driveZ = a.ContainsKey("z");
        }
    }

    static float Axis(Hashtable a, string key)
    {
        return a.ContainsKey(key) ? Convert.ToSingle(a[key]) : 0f;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return;
            }
            dt = -delay;
        }
        if (!started)
        {
            started = true;
            start = Read();
            end = new Vector3(driveX ? end.x : start.x, driveY ? end.y : start.y, driveZ ? end.z : start.z);
        }
        elapsed += dt;
        float f = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
        // For rotations the Euler angles are blended straight, so a turn from 350 to 10 sweeps 340
        // degrees, where real iTween takes the shorter turn.
        Write(new Vector3(start.x + (end.x - start.x) * f, start.y + (end.y - start.y) * f, start.z + (end.z - start.z) * f));
        if (f >= 1f)
        {
            Destroy(this);
            if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
            {
                onCompleteTarget.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    Vector3 Read()
    {
        Transform t = transform;
        switch (kind)
        {
            case Kind.Move:
                return isLocal ? t.localPosition : t.position;
            case Kind.Rotate:
                return t.localEulerAngles;
            default:
                return t.localScale;
        }
    }

    void Write(Vector3 v)
    {
        Transform t = transform;
        switch (kind)
        {
            case Kind.Move:
                if (isLocal)
                {
                    t.localPosition = v;
                }
                else
                {
                    t.position = v;
                }
                break;
            case Kind.Rotate:
                t.localEulerAngles = v;
                break;
            default:
                t.localScale = v;
                break;
        }
    }
}
