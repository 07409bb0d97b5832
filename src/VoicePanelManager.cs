/*
 * Runs the voice-chat panel: a hold-to-talk mic button, an exit button and an on/off toggle. Awake
 * stores this instance in the static Instance, so the most recently woken panel replaces any
 * earlier one. VoiceInstence.VoiceConral equal to 0 means voice is on, which sets the toggle label
 * and tip in Start. While voice is on, Update starts a GotyeManager recording when a touch begins
 * over the mic and stops it when the touch ends. The toggle saves the new setting to PlayerPrefs
 * and passes it to VoiceInstence.
 */
using UnityEngine;

public class VoicePanelManager : MonoBehaviour
{
    private static VoicePanelManager _instance;

    public static VoicePanelManager Instance
    {
        get { return _instance; }
    }

    public GameObject btn_Mic;

    public GameObject btn_Exit;

    public GameObject btn_Contral;

    public UILabel Label;

    public UILabel btn_Label;

    /// <summary>
    /// Set when a recording starts and cleared when the touch ends, so a touch held over the mic
    /// does not start a second recording.
    /// </summary>
    private bool IsRecoding = false;

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {

        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitCallBack;
        }

        if (btn_Contral != null)
        {
            UIEventListener.Get(btn_Contral).onClick = ContralCallback;
        }


        // With gameid 1, each axis of the panel's scale is halved; for example, (1, 1, 1) becomes
        // (0.5, 0.5, 0.5).
        if (Global.gameid == 1)
        {

            this.gameObject.transform.localScale = new Vector3(this.gameObject.transform.localScale.x * 0.5f, this.gameObject.transform.localScale.y * 0.5f, this.gameObject.transform.localScale.z * 0.5f);
        }

        if (VoiceInstence.VoiceConral == 0)
        {
            btn_Label.text = "关闭语音";
            ShowTip("按住开始说话");
        }
        else
        {
            btn_Label.text = "开启语音";
            ShowTip("请先开启语音");
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (VoiceInstence.VoiceConral == 0)
        {
            // Only the first touch is checked, and the mic must be the object under the pointer
            // (UICamera.hoveredObject) when that touch begins.
            if (!IsRecoding && Input.touchCount > 0 && UICamera.hoveredObject == btn_Mic)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    IsRecoding = true;
                    ShowTip("正在录音,滑动取消讲话");
                    GotyeManager.Instance.StartTalk();
                }

            }

            if (IsRecoding && Input.touchCount > 0)
            {
                // When the touch is released over the mic, StopTalk gets true; when the finger has
                // slid off, it gets false. This is the "slide to cancel" behaviour the tip
                // describes.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    IsRecoding = false;
                    if (UICamera.hoveredObject == btn_Mic)
                    {
                        GotyeManager.Instance.StopTalk(true);
                    }
                    else
                    {
                        GotyeManager.Instance.StopTalk(false);
                    }


                }
            }
        }


    }

    public void ShowTip(string tip)
    {
        this.Label.text = tip;
    }

    private void ExitCallBack(GameObject go)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }

    /// <summary>
    /// Each branch writes the opposite of the current VoiceConral value to the "voice_contral" key
    /// and passes the same value to VoiceContraler, so the saved setting matches what is applied.
    /// </summary>
    private void ContralCallback(GameObject go)
    {
        if (VoiceInstence.VoiceConral == 0)
        {

            ShowTip("请先开启语音");
            PlayerPrefs.SetInt("voice_contral", 1);
            btn_Label.text = "开启语音";
            VoiceInstence.Instance.VoiceContraler(1);
        }
        else
        {
            ShowTip("按住开始说话");
            PlayerPrefs.SetInt("voice_contral", 0);
            btn_Label.text = "关闭语音";
            VoiceInstence.Instance.VoiceContraler(0);
        }
    }


}
