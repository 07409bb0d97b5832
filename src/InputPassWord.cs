/*
 * Collects a table password and sends a request to sit at the table and chair stored by SetInfo.
 * SetInfo must run before OK is pressed, because the request reads mTableID and mFreeChair. The
 * Exit button only hides the panel.
 */
using System;
using UnityEngine;
using sysUtility;

public class InputPassWord : MonoBehaviour
{

    public GameObject btn_Exit;

    public GameObject btn_OK;

    public UIInput input_Password;

    private int mTableID;

    private int mFreeChair;

    private static InputPassWord _instance;
    public static InputPassWord Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // Only the first instance to wake claims the singleton slot. Later copies leave it
        // unchanged.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Start()
    {
        if (btn_OK != null)
        {
            UIEventListener.Get(btn_OK).onClick = CallBack_OK;
        }
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = CallBack_Exit;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void CallBack_OK(GameObject bt)
    {
        // An empty password raises a prompt and returns before any player data is cleared or
        // anything is sent.
        if (input_Password.value == "")
        {
            UIManage.Instance.ShowAlert("提示", "请输入密码", true, "确定", null);
            return;
        }

        Debug.Log("加入房间");
        DataManager.Instance.GameData.ClearPlayer();

        
        int size = 0;
        byte[] send_Data = null;

        CMD_GR_UserSitReq sitReq = new CMD_GR_UserSitReq();
        sitReq.wChairID = (ushort)mFreeChair; //椅子
        sitReq.wTableID = (ushort)mTableID;    //桌子

        // The password is encoded with code page 936. cbPassLen holds the byte count, not the
        // character count.
        sitReq.szTablePass = System.Text.Encoding.GetEncoding(936).GetBytes(input_Password.value);
        sitReq.cbPassLen = (byte)sitReq.szTablePass.Length;

        byte[] byteData = sitReq.ToArray();
        // The sent length is the struct's Size minus 33 plus the password's byte length. For
        // example, a 3-byte password sends the first Size - 30 bytes of byteData.
        size = CMD_GR_UserSitReq.Size - 33 + sitReq.szTablePass.Length;
        send_Data = new byte[size];
        Memory.CopyMemory(byteData, 0, send_Data, 0, size);

        Debug.Log("请求上桌");
        SocketManage.Instance.SendData((ushort)202, (ushort)101, send_Data, true);
    }

    public void SetInfo(int table,int freechair)
    {
        mTableID = table;
        mFreeChair = freechair;
    }

    void CallBack_Exit(GameObject bt)
    {
        UIManage.Instance.HidePanel(this.gameObject);
    }
}
