/*
 * Switches between the daily and system task panels. Each tab click first clears the sprite of
 * every button in btnGroup and hides every panel in panelGroup. It then marks the clicked button
 * and shows its own panel.
 */
using UnityEngine;

public class TaskManager : MonoBehaviour {

	public GameObject everyTaskBtn;
	public GameObject systemTaskBtn;
	public GameObject[] btnGroup;
	public GameObject[] panelGroup;
	public GameObject DayTaskPanel;
	public GameObject SystemTaskPanel;
	public GameObject DayPic;
	public GameObject SysPic;

	// Use this for initialization
	void Start () {
	
		if(everyTaskBtn!=null){
		 	UIEventListener.Get(everyTaskBtn).onClick=dayBtnEvent;
		}
		if(systemTaskBtn!=null){
			UIEventListener.Get(systemTaskBtn).onClick=sysBtnEvent;
		}
	}
	void Update () {
	
	}
	void AllBtnDisable(){
		// Every entry must be assigned, and each button must carry a UISprite; otherwise the loop
		// throws partway through.
		if(btnGroup!=null&&btnGroup.Length>0){
			foreach(GameObject btn in btnGroup){
				btn.GetComponent<UISprite>().spriteName=string.Empty;
			}
		}
		if(panelGroup!=null&&panelGroup.Length>0){
			foreach(GameObject panel in panelGroup){
				panel.SetActive(false);
			}
		}
	}

	void dayBtnEvent(GameObject btn){
		AllBtnDisable();
		UISprite btnSp=btn.GetComponent<UISprite>();
		btnSp.spriteName="com_bg_menubt";
		DayTaskPanel.SetActive(true);
	}
	void sysBtnEvent(GameObject btn){
		AllBtnDisable();
		UISprite btnSp=btn.GetComponent<UISprite>();
		btnSp.spriteName="com_bg_menubt";
		SystemTaskPanel.SetActive(true);
	}
}
