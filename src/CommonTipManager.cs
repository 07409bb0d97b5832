using UnityEngine;

/// <summary>
/// Prefab controller for the common tip. UIManage.ShowCommonTip creates it and fills it through
/// SetLableInfo.
/// </summary>
public class CommonTipManager : MonoBehaviour {

	//退出按钮
	public GameObject btn_Exit;
	//确定按钮
	public GameObject btn_Sure;
	//标题
	public UILabel Title;
	//提示
	public UILabel Problem;
	//解决方法
	public UILabel Solution;
	//按钮名称
	public UILabel btnName;

	// Use this for initialization
	void Start () {
		if(btn_Exit!=null)
		{
			// The exit button only closes the tip through UIManage. It never runs the confirm
			// handler.
			UIEventListener.Get(btn_Exit).onClick=ExitEvent;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//退出
	void ExitEvent(GameObject btn)
	{
		UIManage.Instance.HidePanel(gameObject);
	}
	//设置显示的信息
	public void SetLableInfo(string title,string problem,string solution,string btnname,UIEventListener.VoidDelegate func)
	{
		Title.text=title;
		Problem.text=problem;
		Solution.text=solution;
		btnName.text=btnname;
		if(btn_Sure!=null)
		{
			// Each call replaces the confirm handler. A null func leaves the button with no click
			// action.
			UIEventListener.Get(btn_Sure).onClick=func;
		}
	}
}
