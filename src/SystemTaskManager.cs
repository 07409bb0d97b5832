/*
 * On start, requests the task list with type 1 for the current account, then turns the reply into
 * one TaskItem per entry under the grid. HttpFinish copies each entry's fields into parallel
 * arrays sized by count, and UpsetGrid reads them by index to fill the items it creates.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class SystemTaskManager : MonoBehaviour {

	public GameObject gird;

	private string[] Title;
	private string[] Discription;
	private string[] contents;
	private string[] Coin;
	private string[] Game;
	private string[] Win;
	private string[] id;

	void Start () {
		var url = Define.Web_server + "/webservice/gameTask.aspx";
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("accounts", DataManager.Instance.UserData.username);
		headers.Add("type", "1");
		headers.Add("token", DataManager.Instance.UserData.token);
		EventDispatcher.addHttpFinishEventHandler(HttpFinish);
		HttpManage.Instance.Get(url, headers);
	}

	void Update () {
	
	}

	void HttpFinish(string content){

		JsonData Temp=JsonMapper.ToObject(content);
				if((int)Temp["code"]!=0){
						UIManage.Instance.ShowAlert(string.Empty,(string)Temp["msg"],true,"确定",null);
						return ;
				}
		try{
			// count sets every array size and the loop bound, so both arrays and Tarrays in the
			// reply must hold at least count entries. A short or missing one throws inside the
			// try, is logged, and no items are built.
			int count=(int)Temp["count"];
			Coin=new string[count];
			Game=new string[count];
			Win=new string[count];
			id=new string[count];
			Title=new string[count];
			Discription=new string[count];
			contents=new string[count];
			for(int i=0;i<count;i++){
				Coin[i]=(string)Temp["arrays"][i]["Money"];
				Game[i]=(string)Temp["arrays"][i]["Game"];
				Win[i]=(string)Temp["arrays"][i]["Win"];
				id[i]=(string)Temp["arrays"][i]["UnId"];
				Title[i]=(string)Temp["arrays"][i]["Title"];
				Discription[i]=(string)Temp["arrays"][i]["Discripton"];
				contents[i]=(string)Temp["Tarrays"][i]["Contents"];
			}
			
			UpsetGrid(count);
		}catch(Exception ex){
			Debug.Log(ex.Message);
		}
		Debug.Log("信息提取成功");


	}

	void UpsetGrid(int count){

		if(gird!=null){
			for(int i=0;i<count;i++){
				GameObject Item=Resources.Load("Prefabs/UI/Task/TaskItem") as GameObject;
				Item=NGUITools.AddChild(gird,Item);
				TaskItem script=Item.GetComponent<TaskItem>();
				// ReceiveIndex is passed as null, so TaskItem does not switch to the finished
				// state from here.
				script.SetItemInfo(Title[i],Discription[i],Game[i],Win[i],Coin[i],id[i],null);
				gird.GetComponent<UIGrid>().repositionNow=true;
				gird.GetComponent<UIGrid>().Reposition();	
			}
		}
	}
}
