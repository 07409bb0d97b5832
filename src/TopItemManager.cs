/*
 * Fills one ranking row. Ranks 2 and 3 swap the badge sprite, rank 1 keeps the prefab's sprite,
 * and any other rank hides the badge. A rank that is not an integer throws before any label is
 * set. Type 1 picks the first description text and other types the second.
 */
using UnityEngine;
using System;

public class TopItemManager : MonoBehaviour {

	public GameObject TopTarget;
	public UILabel Number;
	public UILabel Name;
	public UILabel Desc;
	public UILabel Value;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void SetInfo(int type, string number,string name,string value){
		if(Convert.ToInt32(number)==1){
		}
		else if(Convert.ToInt32(number)==2){
			TopTarget.GetComponent<UISprite>().spriteName="top2";
		}
		else if(Convert.ToInt32(number)==3){
			TopTarget.GetComponent<UISprite>().spriteName="top3";
		}else
		{
			TopTarget.SetActive(false);
		}
		Number.text =number;
		Name.text=name;
		Desc.text= type==1?"金币数量":"魅力值";
		if (type == 2) {
			Value.text = value;
		}else
		{
			Value.text = value;
		}
	}
}
