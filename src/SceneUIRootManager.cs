/*
 * Scene root component whose close button asks UIManage to hide this object as a scene. Each Awake
 * makes the newest instance the static Instance.
 */
using UnityEngine;

public class SceneUIRootManager : MonoBehaviour {

	public static SceneUIRootManager _instance;

	public GameObject BtnClose;

	public static SceneUIRootManager Instance
	{
		get{ 	return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	// Use this for initialization
	void Start () {
		if(BtnClose != null)
		{
			UIEventListener.Get(BtnClose).onClick = OnBtnCloseClick;
		}
	}

	void OnBtnCloseClick(GameObject go)
	{
		Log.Debug("OnBtnCloseClick");
		UIManage.Instance.HideScene(gameObject);
	}
	void Update () {
	
	}
}
