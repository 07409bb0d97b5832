// Stand-in for NGUI's UICamera (Unity UI plug-in): the camera that turns touches and mouse input into UI
// messages (OnClick, OnDrag...) sent to the object under the pointer. There is no screen to hit-test, so
// the Player or a test delivers messages with Notify and sets hoveredObject itself.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // The camera that sent the current event (the first UICamera's camera here).
    public static Camera currentCamera;
    // The object under the pointer.
    public static GameObject hoveredObject;

    void Awake()
    {
        if (currentCamera == null)
        {
            currentCamera = GetComponent<Camera>();
        }
    }

    // Stand-in: delivers one UI message (e.g. "OnClick", null) to go, as a touch on it would; a touch
    // does not hit an object whose collider is switched off.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        Collider collider = go != null ? go.GetComponent<Collider>() : null;
        if (go != null && go.activeInHierarchy && (collider == null || collider.enabled))
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }
}
