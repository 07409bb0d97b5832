/*
 * Turns result strings passed into its public one-string methods into alerts. On success, both
 * payment callbacks refresh user info through DataManager. Both also switch off the scene object
 * found by the name mask.
 */
using UnityEngine;
using LitJson;
public class AndroidCallback : MonoBehaviour {

    /// <summary>
    /// Holds the last argument given to MegCallback; only MegCallback reads it.
    /// </summary>
    private string message="123";

    // Use this for initialization
    void Start () {	}
    // Update is called once per frame
    void Update () {}

    /// <summary>
    /// 充值结果回调
    /// </summary>
    /// <param name="msg"></param>
    public void MegCallback(string msg)
    {
        message = msg;
        // Only the exact string "0" counts as success; any other value, including an empty string,
        // shows the failure alert.
        if (message == "0")
        {
            UIManage.Instance.ShowAlert(string.Empty, "充值成功", true, "确定", null);
            DataManager.Instance.RequestUserInfo();
        }
        else
        {
            UIManage.Instance.ShowAlert(string.Empty, "充值失败", true, "确定", null);
        }
        // Runs after either branch, so the mask is switched off whatever the outcome.
        NGUITools.SetActive(GameObject.Find("mask"), false);
    }


    /// <summary>
    /// 支付结果回调
    /// </summary>
    /// <param name="msg"></param>
    public void onPaymentCallBack(string msg)
    {
        // Success is decided by an exact text match, and the received text itself is shown on both
        // branches.
        if (msg == "充值成功")
        {
            UIManage.Instance.ShowAlert(string.Empty, msg, true, "确定", null);
            DataManager.Instance.RequestUserInfo();
        }
        else 
        { 
            UIManage.Instance.ShowAlert(string.Empty, msg, true, "确定", null);
        }
        NGUITools.SetActive(GameObject.Find("mask"), false);
    }


    /// <summary>
    /// 提示框
    /// </summary>
    /// <param name="msg"></param>
    public void ShowAlert(string msg)
    {
        UIManage.Instance.ShowAlert(string.Empty, msg, true, "确定", null);
    }


    /// <summary>
    /// 头像选择
    /// </summary>
    public void HeadImage(string msg)
    {
        // Guarded so the call is skipped when no ChangeHeadImage instance is set; msg is not read.
        if (ChangeHeadImage.Instance != null)
        {
            ChangeHeadImage.Instance.chanHeadImage();
        }
    }

}
