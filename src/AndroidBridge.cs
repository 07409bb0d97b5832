using UnityEngine;

/// <summary>
/// Java to Unity bridge added by MainManager to one of its children; nothing calls into it.
/// </summary>
public class AndroidBridge : MonoBehaviour
{
}
