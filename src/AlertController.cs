/*
 * Shows a popup alert made from NGUI labels and an OK button. Start wires the button to close the
 * popup through UIManage.HideAlert, and shrinks the popup when a GameUIPanel object or one of four
 * game managers exists. SetAlert then fills in the content, the button caption and an extra click
 * callback.
 */
using UnityEngine;

public class AlertController : MonoBehaviour {
    public UILabel alertTitle;
    public UILabel alertContent;
    public GameObject okButton;

    void Start()
    {
        if (okButton != null)
        {
            UIEventListener.Get(okButton).onClick += EventOnOkBtnClick;
        }

        if (GameObject.Find("GameUIPanel") != null)
        {
            // The two shrink steps stack. When GameUIPanel and a game manager are both present, x
            // and y end at 0.6 × 0.7 = 0.42 of the prefab scale, while z stays at 0.6.
            this.transform.localScale = new Vector3(this.transform.localScale.x * 0.6f, this.transform.localScale.y * 0.6f, this.transform.localScale.z * 0.6f);
        }

        //MELRATOR MATCH SBG Multi 
        if (GameMELRATORManager.Instance != null || GameSBGManager.Instance != null || GameMultiManager.Instance != null || GameMatchManager.Instance != null)
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x * 0.7f, this.transform.localScale.y * 0.7f, this.transform.localScale.z);
        }
    }

    void OnDestroy()
    {
        // Assigning null removes every click handler on the button, including any added by
        // SetAlert.
        UIEventListener.Get(okButton).onClick = null;
    }

    public void SetAlert(string title, string content, bool okBtn = true, string okBtnStr = "确定", UIEventListener.VoidDelegate okFunc = null)
    {
        this.alertContent.text = content;

        if (okBtn)
        {
            this.okButton.SetActive(true);
            Transform label = this.okButton.transform.FindChild("Label");

            if (label != null)
            {
                label.gameObject.GetComponent<UILabel>().text = okBtnStr;
                // okFunc is added next to the closing handler from Start, so a click runs both. It
                // is attached only when a child named Label exists.
                UIEventListener.Get(okButton).onClick += okFunc;
            }

        }
        else
        {
            this.okButton.SetActive(false);
        }
    }

    void EventOnOkBtnClick(GameObject button)
    {
        UIManage.Instance.HideAlert(this.gameObject);
    }

}
