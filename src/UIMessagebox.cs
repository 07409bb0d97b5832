/*
 * Message box component: UIManage sets its text through Content and wires the OK and cancel
 * callbacks. On Start it shrinks itself when it is shown over certain game screens.
 */
using UnityEngine;

public class UIMessagebox : MonoBehaviour {

	public GameObject BtnOk;
	public GameObject BtnCancel;

	public GameObject LabelContent;

	public string Content
	{
		set
		{LabelContent.GetComponent<UILabel>().text = value;}
	}

	// Use this for initialization
	void Start () {
		//泡泡洗牌 指令篮子大小
		//这两个场景的MessageBox显示要缩小
		if (GameObject.Find ("GameUIPanel") != null) {
			// This check and the next are independent, so when both hold the scale is applied
			// twice: 1 becomes 0.6, then 0.36.
			this.transform.localScale = new Vector3(this.transform.localScale.x*0.6f,this.transform.localScale.y*0.6f,this.transform.localScale.z);
		}
		if(GameMELRATORManager.Instance!=null||GameSBGManager.Instance!=null||GameMultiManager.Instance!=null||GameMatchManager.Instance!=null)
		{
			this.transform.localScale = new Vector3(this.transform.localScale.x*0.6f,this.transform.localScale.y*0.6f,this.transform.localScale.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetOkBtnClickFunc(UIEventListener.VoidDelegate func)
	{
		if(BtnOk != null)
		{
			if(func != null)
			{
				UIEventListener.Get(BtnOk).onClick = func;
			}
		}
	}

	/// <summary>
	/// A null func installs the default close handler, which asks UIManage to destroy the first
	/// MessageBox(Clone) found.
	/// </summary>
	public void SetCancelClickFunc(UIEventListener.VoidDelegate func)
	{
		if(BtnCancel != null)
		{
			if(func != null)
			{
				UIEventListener.Get(BtnCancel).onClick = func;
			}
		}

		if(BtnCancel != null)
		{
			if(func == null)
			{
				UIEventListener.Get(BtnCancel).onClick = EventOnCloseBtnClick;
			}
		}
	}

	void EventOnCloseBtnClick(GameObject go)
	{
		UIManage.Instance.HideMessageBox();
	}
}
