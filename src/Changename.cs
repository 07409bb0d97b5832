/*
 * Nickname panel: Start closes the socket. Sure stores a non-empty name in NiceName and
 * Global.NiceName, reconnects to the login server, starts a wait, sends the change and hides the
 * panel.
 */
using UnityEngine;

public class Changename : MonoBehaviour {

    public UIInput inputName;
    public static string NiceName;

    public GameObject btn_Exit;
    public GameObject btn_Sure;

	void Start () {
            if (btn_Exit != null) { UIEventListener.Get(btn_Exit).onClick = ExitEvent; } ;
            if (btn_Sure != null) { UIEventListener.Get(btn_Sure).onClick = SureEvent; } ;
            SocketManage.Instance.CloseSoket();
	}

    void ExitEvent(GameObject btn)
    {
        UIManage.Instance.HidePanel(gameObject);
    }

    void SureEvent(GameObject btn)
    {
        if (inputName.value == string.Empty || inputName == null)
        {
            UIManage.Instance.ShowAlert(string.Empty, "昵称不能为空", true, "确定", null);
            return;
        }
        // Both copies are set before the request is sent, without waiting for any reply.
        NiceName = inputName.value;
        Global.NiceName = NiceName;
        SocketManage.Instance.ConnectLoginServer();
        InfomationManager.Instance.StartWait();
        SendUtilsPlatform.SendChangeNiceName(inputName.value);
        UIManage.Instance.HidePanel(gameObject);
    }
}
