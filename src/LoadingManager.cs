/*
 * Drives the loading screen. Start loads Global.loadSceneName asynchronously and starts a
 * 10-second wait, and the bar width follows the load progress each frame. When the wait fires, the
 * socket is closed, an alert is shown, and 3 seconds later Global.lastSceneName is loaded.
 */
using UnityEngine;
using System.Collections;
using NetWork;
using System.Collections.Generic;
using sysUtility;

public class LoadingManager : MonoBehaviour
{

	//进度条
	public GameObject progressBar;
	//切换的scene
	AsyncOperation async;
	
	void Start ()
	{
		//开启异步加载
		StartCoroutine (LoadScene (Global.loadSceneName));
		StartCoroutine (Utility.Wait(10,WaitOutTimeCallBack));

		//切换场景后删除加载界面
		if (Global.loadSceneName != "Login") {
			if (GameObject.Find ("LoadScene") != null) {
				NGUITools.Destroy (GameObject.Find ("LoadScene"));
			}
			if (GameObject.Find ("LoadScene") != null) {
				NGUITools.Destroy (GameObject.Find ("LoadScene"));
			}
		}
	}

	void Update ()
	{
		// async is already set here, because Start's StartCoroutine runs LoadScene immediately up
		// to its first yield. The width is progress times 300, so progress 0.5 gives a width of
		// 150.
		UIWidget widget = progressBar.GetComponent<UIWidget> ();
		//此处为加载进度条更新 显示 
		widget.width = (int)(async.progress * 300);
		

	}

	//异步加载
	private IEnumerator LoadScene (string name)
	{
		async = Application.LoadLevelAsync(name);
		yield return async;
	}
	//超时的回调
	private void WaitOutTimeCallBack(){
		SocketManage.Instance.CloseSoket();
		UIManage.Instance.ShowAlert("错误", "连接超时,3秒之后自动跳转",true,"确定",null);
		StartCoroutine (Utility.Wait(3,WaitOutTimeCallBack_l));
	}
	//延迟跳转
	private void WaitOutTimeCallBack_l(){
		Application.LoadLevel(Global.lastSceneName);
	}
}
