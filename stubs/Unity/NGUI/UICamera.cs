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

    // Stand-in: delivers one UI message (e.g. "OnClick", null) to go, as a touch on it would.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }
}
