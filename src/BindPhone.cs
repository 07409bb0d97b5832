/*
 * Binds a phone number to the logged-in account in two HTTP steps against the same bindtel
 * endpoint. The send button posts the account, the number and the token; when the reply code is 0,
 * HttpSendFinish stores the returned SMS id and sets sendcode to 0. The OK button is refused until
 * then, and it posts the account, that SMS id, the typed code and the token. A successful bind
 * records the number on the user data, removes the mask object and requests the user info again.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class BindPhone : MonoBehaviour {

	public GameObject btn_Exit;
	public GameObject btn_OK;
	public GameObject btn_Send;
	public UIInput lb_Tel;
	public UIInput lb_Iden;
	private string tel;
	private string iden;
	private int smsid;
	/// <summary>
	/// Stays -1 until a send request succeeds; HttpSendFinish sets it to 0, and OnBtnOkClick only
	/// goes on when it is 0.
	/// </summary>
	int sendcode=-1;


	// Use this for initialization
	void Start () {
		if(btn_Exit!=null){
			UIEventListener.Get(btn_Exit).onClick=OnBtnCloseClick;
		}
		if(btn_OK!=null){
			UIEventListener.Get(btn_OK).onClick=OnBtnOkClick;
		}
		if(btn_Send!=null){
			UIEventListener.Get(btn_Send).onClick=OnBtnSendClick;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnBtnSendClick(GameObject button){
		if(lb_Tel.value==string.Empty||lb_Tel==null){
			UIManage.Instance.ShowAlert("错误","请输入手机号",true,"确定",null);
			return;
		}
		tel=lb_Tel.value;
		string url=Define.Web_server+"/webservice/bindtel.aspx";
		Dictionary<string,string> param=new Dictionary<string,string>();
		param.Add("accounts",DataManager.Instance.UserData.username);
		param.Add("tel",tel);
		param.Add("token",DataManager.Instance.UserData.token);
		// The handler is registered on each click, right before the request, so the reply is
		// routed to HttpSendFinish.
		EventDispatcher.addHttpFinishEventHandler(HttpSendFinish);
		HttpManage.Instance.Get(url,param);
	}
	void OnBtnOkClick(GameObject button){
		Debug.Log("sedcode="+sendcode);
		if(sendcode!=0){
			UIManage.Instance.ShowAlert("错误","请先获取验证码",true,"确定",null);
			return;
		}
		if(lb_Iden.value==string.Empty||lb_Iden==null){
			UIManage.Instance.ShowAlert("错误","请输入验证码",true,"确定",null);
			return;
		}
		iden=lb_Iden.value;
		string url=Define.Web_server+"/webservice/bindtel.aspx";
		Dictionary<string,string> param=new Dictionary<string,string>();
		param.Add("accounts",DataManager.Instance.UserData.username);
		param.Add("smsid",smsid.ToString());
		param.Add("confirms",iden);
		param.Add("token", DataManager.Instance.UserData.token);
		EventDispatcher.addHttpFinishEventHandler(HttpBindFinish);
		HttpManage.Instance.Get(url,param);
	
	}

	void OnBtnCloseClick(GameObject button){
		UIManage.Instance.HidePanel(gameObject);
	}
	//向服务器请求处理
	void HttpSendFinish(string content){
		Debug.Log(content);
		JsonData Temp=JsonMapper.ToObject(content);
		// Any nonzero code shows the server message and leaves sendcode and smsid as they were.
		if((int)Temp["code"]!=0){
			UIManage.Instance.ShowAlert(string.Empty,(string)Temp["msg"],true,"确定",null);
			return ;
		}
		try{
			sendcode=0;
			// The arrays field is read as the integer SMS id that the bind request later sends
			// back as smsid.
			smsid=(int)Temp["arrays"];
			Debug.Log("提取信息成功");
			UIManage.Instance.ShowAlert(string.Empty,(string)Temp["msg"],true,"确定",null);
		}catch(Exception ex){
			Debug.Log(ex.Message);
		}
		
	}
	void HttpBindFinish(string content){
			  Log.Debug(content);
		
		JsonData Temp = JsonMapper.ToObject(content);
			if((int)Temp["code"]!=0){
				UIManage.Instance.ShowAlert(string.Empty,(string)Temp["msg"],true,"确定",null);
				return ;
			}
		        smsid = (int)Temp["arrays"];
			try{
				UIManage.Instance.ShowAlert(string.Empty,(string)Temp["msg"],true,"确定",null);
				// tel is the number saved by the last send click, not whatever is in the field
				// now.
				DataManager.Instance.UserData.dtp_user_tel=tel;
				NGUITools.Destroy(GameObject.Find("Mask(Clone)"));
				// Only accounts whose tourist value is exactly 10 also go on to set a password.
				if(DataManager.Instance.UserData.tourist==10){
					InfomationManager.Instance.SetPassword();
				}
				DataManager.Instance.RequestUserInfo();
				
				Debug.Log("提取信息成功");
			}catch(Exception ex){
				Debug.Log(ex.Message);
			}		
	}

}
