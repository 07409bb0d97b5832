/*
 * Two-state switch toggled by clicks. Each click flips the state, slides the knob with a
 * TweenPosition (forward for off, reverse for on) and runs the onClick delegates. The background
 * sprite is updated in OnTweenFinished once the slide ends. ChangeState switches state, tween and
 * sprite at once and does not run the delegates.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIOnOffSwitchButton : MonoBehaviour
{
	public UIOnOffSwitchButtonState State { get { return this.state; }}
	public GameObject switchButton;

	public GameObject background;
	
	/// <summary>
	/// The switch starts in the ON state.
	/// </summary>
	private UIOnOffSwitchButtonState state = UIOnOffSwitchButtonState.ON;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// NGUI calls OnClick on the clicked object. State is flipped before the delegates run, so
	/// handlers that read State see the new value.
	/// </summary>
	protected virtual void OnClick()
	{
		TweenPosition tp = switchButton.GetComponent<TweenPosition>();
		if(state == UIOnOffSwitchButtonState.ON)
		{
			tp.PlayForward();
			state = UIOnOffSwitchButtonState.OFF;
			Log.Debug("off");
		}
		else
		{
			tp.PlayReverse();
			state = UIOnOffSwitchButtonState.ON;
			Log.Debug("on");
		}
		EventDelegate.Execute(onClick);
	}

	/// <summary>
	/// Chooses the sprite from the state that was already set when the tween started.
	/// </summary>
	public void OnTweenFinished()
	{
		UISprite sprite = background.GetComponent<UISprite>();

		if(state == UIOnOffSwitchButtonState.ON)
		{
			sprite.spriteName = "set_btn_switch_on";
		}
		else
		{
			sprite.spriteName = "set_btn_switch_off";
		}
	}

	public void ChangeState()
	{
		TweenPosition tp = switchButton.GetComponent<TweenPosition>();
		UISprite sprite = background.GetComponent<UISprite>();
		if(state == UIOnOffSwitchButtonState.ON)
		{
			
			Debug.Log("切换到off");
			state = UIOnOffSwitchButtonState.OFF;
			tp.PlayForward();
			sprite.spriteName = "set_btn_switch_off";
		}
		else
		{
			Debug.Log("切换到on");
			state = UIOnOffSwitchButtonState.ON;
			tp.PlayReverse();
			sprite.spriteName = "set_btn_switch_on";
		}
	}
}
