/*
 * Fills one row of the exchange record list. setInfo writes the id, money, title and end time into
 * labels. The status label always shows fixed success text, and the raw status is only kept in a
 * field.
 */
using UnityEngine;

public class ExchangeRecordItem : MonoBehaviour {
    public UILabel UnidLabel;
    public UILabel MoneyLabel;
    public UILabel TitleLabel;
    public UILabel TimeLabel;
    public UILabel EndTimeLabel;
    public UILabel StatusLabel;
    string Status;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void setInfo(string id,string money,string title,string endtime,string status)
    {
        UnidLabel.text = id;
        this.MoneyLabel.text = money;
        this.TitleLabel.text = title;
        this.EndTimeLabel.text = endtime;
        // Fixed text; TimeLabel is not written here.
        StatusLabel.text="兑换成功";
        this.Status = status;
       
    }
}
