/*
 * One task row: SetItemInfo fills the labels from strings, and the get button claims the reward
 * for ID through GameTask.aspx. On a zero reply code the row shows the message, requests the user
 * info again and swaps the button for the finished marker. Any other code shows the message and
 * leaves the row as it is.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
public class TaskItem : MonoBehaviour {

	
	
	public GameObject title;
	public GameObject progress;
	public GameObject rewardsCoins;
	public GameObject getBtn;	
	public GameObject finished;	

	// 任务id  
	public UILabel UnId;
	// 标题 
	public UILabel TitleLabel;
	//描述
	public UILabel DescriptionLabel;
	//奖励金币
	public UILabel CoinLabel;
	//对局
	public UILabel GameLabel;
	//胜利
	public UILabel WinLabel;
		
	public UILabel ContentsLabel;

	public GameObject ReceivePanel;
	private bool isReceivePanel=false;
	private string arrays;
	public UILabel label;
	private int _taskID;
	public string ID;
	private string GameNumber;
	private string WinNumber;
	private bool isGetTaskCoin=false;
	private string ReceiveD;

	public int TaskID{
		get{
			return _taskID;
		}
		set{
			_taskID=value;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		if(getBtn!=null){
		   	UIEventListener.Get(getBtn).onClick=OnGetBtnClick;
		}
	}
	public void SetItemInfo(string title,string discription,string Game, string Win,string Coin,string id,string ReceiveIndex){
		GameNumber=Game;
		WinNumber=Win;
		ReceiveD=ReceiveIndex;
		try{

			CoinLabel.text=Coin;
			GameLabel.text=Game;
			// Only the exact string "1" marks the reward as already taken.
			if(ReceiveD=="1"){
				getBtn.SetActive(false);
				finished.SetActive(true);
			}
			// WinLabel shows the smaller of the two counts; for example, Win 5 with Game 3 shows
			// 3. A non-numeric value throws, is logged, and leaves DescriptionLabel and ID unset.
			if(Convert.ToInt32(Win)>Convert.ToInt32(Game)){
				WinLabel.text=Game;
			}else{
				WinLabel.text=Win;
			}
			DescriptionLabel.text=discription;
			ID=id;
		}catch(Exception ex){
			Debug.Log(ex.Message);
		}
	}
	//领取任务奖励
	private void OnGetBtnClick(GameObject go){
		string url=Define.Web_server+"/webservice/GameTask.aspx";
		Dictionary<string,string> param=new Dictionary<string,string>();
		param.Add("accounts",DataManager.Instance.UserData.username);
		param.Add("UnId",ID);
                param.Add("token", DataManager.Instance.UserData.token);
		// Registered on each click, just before the request, so the reply reaches this row's
		// HttpFinish.
		EventDispatcher.addHttpFinishEventHandler(HttpFinish);
		HttpManage.Instance.Get(url,param);
	}
		//向服务器请求处理
	private void HttpFinish(string content){
		
        JsonData Temp = JsonMapper.ToObject(content);
        Log.Debug(content);
        if ((int)Temp["code"] != 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, (string)Temp["msg"], true, "确定", null);
            return;
        }

        UIManage.Instance.ShowAlert(string.Empty, (string)Temp["msg"], true, "确定", null);
        DataManager.Instance.RequestUserInfo();


		getBtn.SetActive(false);
		finished.SetActive(true);
	}
}
