/*
 * Wait panel that widens its bar by 2 units each frame and, after 10 seconds, destroys the first
 * Mask(Clone) found in the scene.
 */
using UnityEngine;
using sysUtility;

public class LoadingPanelManager : MonoBehaviour {
	
	public GameObject bar;
	UIWidget barwid;
	//初始化 和 协同超时处理
	void Start () {
		barwid=bar.GetComponent<UIWidget>();
		StartCoroutine(Utility.Wait(10,OutTime));
	}
	//进度条
	void Update () {
		// The check comes before the increase, so a bar at 300 grows once more and stops at 302.
		if (barwid.width <= 300) {
			barwid.width += 2;
		}
	}
	//10s超时检测 没接收到服务器数据 删除等待弹出框
	void OutTime()
	{
		NGUITools.Destroy (GameObject.Find ("Mask(Clone)"));
	}
}
