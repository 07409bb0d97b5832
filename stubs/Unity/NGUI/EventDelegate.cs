// Stand-in for NGUI's EventDelegate (Unity UI plug-in): a callback set in the inspector, a method name on a
// target script, run in lists (a button's onClick, a tween's onFinished).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;

    // Calls the delegate; returns false when it has nothing to call.
    public bool Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return false;
        }
        MethodInfo method = target.GetType().GetMethod(methodName,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (method == null)
        {
            Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
            return false;
        }
        ((Callback)Delegate.CreateDelegate(typeof(Callback), target, method))();
        return true;
    }

    // Runs every delegate of the list in order.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }
}
