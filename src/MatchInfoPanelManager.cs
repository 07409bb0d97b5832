using System.Collections;
using UnityEngine;

/// <summary>
/// Match-progress tab that slides in or out on each click of bg.
/// </summary>
public class MatchInfoPanelManager:MonoBehaviour {

    public UILabel matchInfo;
    public GameObject bg;
    private bool isShow;
    private Vector3 srcPosition;
	
	private void Start () {
        srcPosition = transform.localPosition;
        if (bg != null)
        {
            UIEventListener.Get(bg).onClick = OnPanelClick;
        }
	}
	
	private void Update () {
	
	}

    public void setMatchInfo(int totleRound = 0, int winRouond = 0)
    {
        if (matchInfo == null)
        {
            return;
        }
        // The rounds played and won so far in this match.
        matchInfo.text = string.Format("局数 {0}\n胜局 {1}", totleRound.ToString(), winRouond.ToString());
    }

    /// <summary>
    /// Switches between x=422 (shown) and x=515 (hidden) over 0.5 s. A click during a slide starts
    /// a new tween from the current position.
    /// </summary>
    private void OnPanelClick(GameObject go)
    {
        Hashtable ht = new Hashtable();
        ht.Add("time",0.5f);
        ht.Add("islocal",true);
        if (!isShow)
        {
            ht.Add("position",new Vector3(422,0,0));
        }else
        {  
            ht.Add("position", new Vector3(515, 0, 0));
        }
        ht.Add("EaseType", iTween.EaseType.linear);
        iTween.MoveTo(gameObject, ht);
        isShow = !isShow;
    }
}
