/*
 * Shows queued system messages one at a time in a banner and plays a looping sprite animation
 * behind it. AddMsg stores messages under increasing keys, and Update calls showMsg whenever the
 * banner is free. ClearMsg, passed to Utility.Wait(5, ...), removes the shown entry and frees the
 * banner for the next message. The animation runs only while BG carries the "main_bg_sysmail"
 * sprite, which showMsg sets and ClearMsg clears.
 */
using UnityEngine;
using System.Collections.Generic;

public class MsgPanelManager : MonoBehaviour
{
	public GameObject BG;
	public UISprite Sprite;
	public UILabel curMsg;
	private int msgNum;
	private int readNum;
	private string CurrentMsg = string.Empty;
	private bool IsFree = true;
    // 同一张sprite中图片个数
	public int frame;
    // 每张图片的前缀名 + 序号得到图片的名字
	public string prefix;
    // 从第几个序号开始
	public int startFrame;
    // 当前帧
	private int mCurFrame=0;
    // 当前帧数的累计时间
	private float mFrameTime=0;
	public Dictionary<int,string> listSysMsg = new Dictionary<int,string>();
	public float deltaTime = 0.1f;

	private static MsgPanelManager _instance;
	public static MsgPanelManager Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake ()
	{
		if (_instance ==null)
		{
			_instance = this;
		}
	}

	void Start ()
	{
		BG.GetComponent<UISprite>().spriteName = null;
		CurrentMsg = string.Empty;
		curMsg.text = string.Empty;
		
	}

	void Update ()
	{
		if (BG.GetComponent<UISprite>().spriteName == "main_bg_sysmail")
		{
			mFrameTime += Time.deltaTime;
            // 确定播放
			int frameDelta = (int)(mFrameTime  / deltaTime);
			if (frameDelta > 0)
			{
				if (mCurFrame >= frame)
				{
					mCurFrame = startFrame;
				}
				Sprite.spriteName = prefix + mCurFrame.ToString ();
				mFrameTime -= frameDelta * deltaTime;
				++mCurFrame;
			}
		}
		else
		{
			Sprite.GetComponent<UISprite>().spriteName = null;
		}

		if (IsFree && listSysMsg.Count > 0)
		{
			IsFree = false;
			showMsg();
		}
	}


	public void AddMsg(string msg)
	{
		listSysMsg.Add (msgNum++,msg);
	}



	private void showMsg()
	{
		this.BG.SetActive(true);
		// readNum follows the same sequence as msgNum, so messages are shown in the order they
		// were added.
		CurrentMsg = listSysMsg[readNum++];
		BG.GetComponent<UISprite>().spriteName = "main_bg_sysmail";
		curMsg.text = CurrentMsg;
		StartCoroutine(Utility.Wait(5,ClearMsg));
	}

	private void ClearMsg ()
	{
		listSysMsg.Remove(readNum-1);
		BG.GetComponent<UISprite>().spriteName = null;
		CurrentMsg = string.Empty;
		curMsg.text = string.Empty;
		IsFree = true;
		this.BG.SetActive(false);
	}
}
