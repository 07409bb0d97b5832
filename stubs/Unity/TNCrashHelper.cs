// Stand-in for TNCrashHelper (crash-report SDK): Init is logged; no reports are collected.
using UnityEngine;

public static class TNCrashHelper
{
    public static void Init()
    {
        Debug.Log("TNCrashHelper.Init");
    }
}
