using UnityEngine;

/// <summary>
/// Android SDK (payment) bridge on "Manager". The boot only waits for it to be there
/// (LoadResManager "支付环境..."); nothing calls into it.
/// </summary>
public class AndsdkBridge : MonoBehaviour
{
}
