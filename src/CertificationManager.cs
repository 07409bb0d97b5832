/*
 * Panel that reads two text inputs when OK is clicked and keeps their values in card and name,
 * while cancel hides the panel. OK stops with an alert at the first empty input, so card may be
 * set while name is not.
 */
using UnityEngine;
public class CertificationManager : MonoBehaviour {
        public GameObject btncancel;
        public GameObject btnok;
        public GameObject iptCard;
        public GameObject iptName;
        string card;
        string name;
    // Use this for initialization
    void Start()
    {
        if (btncancel != null) UIEventListener.Get(btncancel).onClick = BtnCancel;
        if (btnok != null) UIEventListener.Get(btnok).onClick = BtnOk;
    }
    void BtnOk(GameObject go) {
        // Both input objects must be assigned; otherwise the click does nothing and shows no
        // alert.
        if (iptCard == null) { return; }
        if (iptName == null) { return; }
        UIInput input = iptCard.GetComponent<UIInput>();
        if (input.value == string.Empty||input.value == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入旧密码", true, "确定", null);
            input = null;
            return;
        }
        card = input.value;
        input = iptName.GetComponent<UIInput>();
        if (input.value == string.Empty || input.value == null)
        {
            UIManage.Instance.ShowAlert("错误", "请输入新密码", true, "确定", null);
            input = null;
            return;
        }
        name = input.value;

        Log.Debug("旧密码与新密码已输入");
    }
    void BtnCancel(GameObject go) {
        UIManage.Instance.HidePanel(this.gameObject);
    
    }
}
