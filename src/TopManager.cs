/*
 * Ranking panel with two lists, cached as raw JSON in Global.money and Global.time. ShowValue
 * clears the grid and builds rows from the chosen cache. When that cache is empty, it calls
 * getContent instead, which fetches type 1 into Global.money, redraws, then chains a type 3 fetch
 * into Global.time. Statu holds the list on show, so a click on the current tab is ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class TopManager : MonoBehaviour {


	public GameObject btn_Money;
	public GameObject btn_Time;
	public GameObject btn_Exit;
	public GameObject Grid;
	/// <summary>
	/// 1 means the Score list from Global.money, and 2 means the Loveliness list from Global.time.
	/// </summary>
	int Statu=1;

	// Use this for initialization
	void Start () {
		if(btn_Money!=null){
			UIEventListener.Get(btn_Money).onClick =callback_Money;
		}
		if(btn_Time!=null){
			UIEventListener.Get(btn_Time).onClick =callback_Time;
		}
		if(btn_Exit!=null){
			UIEventListener.Get(btn_Exit).onClick =callback_Exit;
		}
		ShowValue(1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void callback_Money(GameObject go){
		if(Statu==1){
			return;
		}
		ShowValue(1);
		btn_Money.GetComponent<UISprite>().spriteName="btn_Top_touch";
		btn_Time.GetComponent<UISprite>().spriteName="btn_Top_free";
	}

	void callback_Time(GameObject go){
		if(Statu==2){
			return;
		}
		ShowValue(2);
		btn_Money.GetComponent<UISprite>().spriteName="btn_Top_free";
		btn_Time.GetComponent<UISprite>().spriteName="btn_Top_touch";
	}

	void callback_Exit(GameObject go){
		UIManage.Instance.HidePanel(gameObject);
	}

	void getContent(){
		// The loading view stays up across both chained requests and is hidden in HttpFinishTime.
		UIManage.Instance.ShowLoading(10);
		string url=Define.Web_server+"/webservice/paihang.aspx";
		Dictionary<string,string> param=new Dictionary<string,string>();
		param.Add("type","1");
		EventDispatcher.addHttpFinishEventHandler(HttpFinishMoney);
		HttpManage.Instance.Get(url,param);
	}
	void HttpFinishMoney(string content){
		Debug.Log(content);
		JsonData Temp=JsonMapper.ToObject(content);
		if((int)Temp["code"]!=0){
			UIManage.Instance.ShowAlert(string.Empty,(string)Temp["msg"],true,"确定",null);
			return ;
		}
		try{
			// The cache is set before ShowValue(1), so the redraw finds data and does not fetch
			// again.
			Global.money=content;
			ShowValue(1);
			string url=Define.Web_server+"/webservice/paihang.aspx";
			Dictionary<string,string> param=new Dictionary<string,string>();
			param.Add("type","3");
			EventDispatcher.addHttpFinishEventHandler(HttpFinishTime);
			HttpManage.Instance.Get(url,param);
		}catch(Exception ex){
			Debug.Log(ex.Message);
		}
		Debug.Log("提取信息成功_money");
	}

	void HttpFinishTime(string content){
		UIManage.Instance.HideLoading();
		Debug.Log(content);
		JsonData Temp=JsonMapper.ToObject(content);
		if((int)Temp["code"]!=0){
			UIManage.Instance.ShowAlert(string.Empty,(string)Temp["msg"],true,"确定",null);
			return ;
		}
		try{
			// Only the cache is filled here; the Loveliness list appears on the next ShowValue(2).
			Global.time=content;
		}catch(Exception ex){
			Debug.Log(ex.Message);
		}
		Debug.Log("提取信息成功_time");

	}

	void ShowValue(int type){
		Statu=type;
		// Rows from the previous list are removed first, even when the branch below only starts a
		// fetch.
		while(Grid.transform.childCount>0){
			NGUITools.Destroy(Grid.transform.GetChild(0));
		}
		if(type==1){
			// On a first open with Global.money empty, nothing is drawn until the type 1 reply
			// arrives and redraws the grid.
			if(Global.money==string.Empty){
				getContent();
				return;
			}
			JsonData Temp=JsonMapper.ToObject(Global.money);
			int count=(int)Temp["count"];
			for(int i=0;i<count;i++){
				GameObject TopItem=Resources.Load("Prefabs/UI/Top/TopItem") as GameObject;
				TopItem=NGUITools.AddChild(Grid,TopItem);
				TopItemManager script=TopItem.GetComponent<TopItemManager>();
				// Each entry needs Rank, Accounts and Score as strings; the rank decides the badge
				// in TopItemManager.SetInfo.
				script.SetInfo(1,(string)Temp["arrays"][i]["Rank"],(string)Temp["arrays"][i]["Accounts"],(string)Temp["arrays"][i]["Score"]);
			}
			Grid.GetComponent<UIGrid>().repositionNow=true;
			Grid.GetComponent<UIGrid>().Reposition();	
		}else{
			if(Global.time==string.Empty){
				getContent();
				return;
			}
			JsonData Temp=JsonMapper.ToObject(Global.time);
			int count=(int)Temp["count"];
			for(int i=0;i<count;i++){
				GameObject TopItem=Resources.Load("Prefabs/UI/Top/TopItem") as GameObject;
				TopItem=NGUITools.AddChild(Grid,TopItem);
				TopItemManager script=TopItem.GetComponent<TopItemManager>();
				script.SetInfo(2,(string)Temp["arrays"][i]["Rank"],(string)Temp["arrays"][i]["Accounts"],(string)Temp["arrays"][i]["Loveliness"]);
			}
			Grid.GetComponent<UIGrid>().repositionNow=true;
			Grid.GetComponent<UIGrid>().Reposition();	
		}
	}
}
