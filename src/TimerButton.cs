/*
 * Locks a button while Global.changeTableEanble is false. The sprite switches to its disabled look
 * and the label counts down once a second, after which the flag is set true and the button
 * restored.
 */
using UnityEngine;

public class TimerButton : MonoBehaviour {
	
	//选牌按钮
	[SerializeField] private UISprite m_UISprite;
	//选牌按钮时间显示
	[SerializeField] private UILabel m_UILabel;

	private int time;

	[SerializeField] private int m_TimeOut = 5;

	private bool m_Enable = true;

	void Start () {
		m_UILabel.gameObject.SetActive(false);
		m_UILabel.text = time.ToString();
		time = m_TimeOut;

		if(!Global.changeTableEanble)
		{
			setEnableFalse();
		}
	}
	
	
	void Update () {
	
	}

	/// <summary>
	/// With m_TimeOut 5, the first call runs at once and shows 4, then 3, 2 and 1. The fifth call,
	/// about 4 seconds in, finds time at 1 and re-enables the button.
	/// </summary>
	void Run()
	{
		Debug.Log(time);
		if(time <= 1){
			CancelInvoke("Run");
			Global.changeTableEanble = true;
			setEnableTrue();
		}
		else
		{
			time--;
			m_UILabel.text = time.ToString();
		}
	}

	void setEnableFalse()
	{
		m_UISprite.spriteName = "game_btn_com_02";
		m_UILabel.gameObject.SetActive(true);
		time = m_TimeOut;
		InvokeRepeating("Run" , 0 ,1);
	}

	void setEnableTrue()
	{
		m_UISprite.spriteName = "game_btn_com_01";
		m_UILabel.gameObject.SetActive(false);
		time = m_TimeOut;
	}
}
