/*
 * Closes its own panel when the panel object itself is clicked.
 */
using UnityEngine;

public class WaitforUpdate : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (gameObject != null)
        {
            UIEventListener.Get(gameObject).onClick = SelfCallBack;
        }
    }
    void SelfCallBack(GameObject bt)
    {
        UIManage.Instance.HidePanel(gameObject);
    }
}
