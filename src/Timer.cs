/*
 * Countdown display that ticks once a second through InvokeRepeating, writes the remaining seconds
 * into the number label and can play a warning sound near the end. TimerRun sets it up and starts
 * it. At zero it stops, hides itself when overHidden is set and calls the end handler it was
 * given. Game dispatcher events are subscribed in Start and removed in OnDestroy. The operate-over
 * event stops the countdown through EndInvoke without calling the end handler.
 */
using UnityEngine;


	public class Timer: MonoBehaviour
	{

		public GameObject number;

		private int _startSec;

		private bool _warnSoundPlayed;
		private int _warnSec;
		private string _warnSound;

		private bool _overHidden = true;
		private TimerEndEventHandler timerEndEventHandler;
		
		//定义操作倒计时事件
		public delegate void TimerEndEventHandler();
	
		void Start () {
			EventGameDispatcher.addGameOperateOverEventHandler(EventOnOperateOver);
			EventGameDispatcher.addGameEndEventHandler(EventOnGameEnd);
			EventGameDispatcher.addGameReadyEventHandler(EventOnGameReady);
		}
	
		// Update is called once per frame
		void Update () {
		
		}
		
		void OnDestroy()
		{
			EventGameDispatcher.removeGameOperateOverEventHandler(EventOnOperateOver);
			EventGameDispatcher.removeGameEndEventHandler(EventOnGameEnd);
			EventGameDispatcher.removeGameReadyEventHandler(EventOnGameReady);
		}

		//初始化
		public void TimerRun(int startSec, TimerEndEventHandler func = null, int warnSec = 0, string warnSound = null, bool overHidden = true)
		{
			this._startSec = startSec;
			this._warnSec = warnSec;
			this._warnSound = warnSound;
			this._overHidden = overHidden;
			this.timerEndEventHandler = func;
			if(!this.gameObject.activeSelf)
			{
				this.gameObject.SetActive(true);
			}
			// If a countdown is already running, the new values replace the old ones and the
			// existing once-a-second schedule keeps going. The first tick fires at once, so a
			// startSec of 10 shows 9 immediately and the countdown ends about 9 seconds later.
			if(!this.IsInvoking("TimeUpdate"))
			{
				this.InvokeRepeating("TimeUpdate", 0f, 1f);
			}
		}

		private void TimeUpdate()
		{
			this._startSec--;
			this.number.GetComponent<UILabel>().text = this._startSec.ToString();
			if(_warnSec > 0 && this._warnSound != null && this._startSec <= this._warnSec && !this._warnSoundPlayed && SoundManager.Instance != null)
			{
				SoundManager.Instance.PlayEfSound(this._warnSound);
			}
			if(this._startSec <= 0)
			{
				this.CancelInvoke("TimeUpdate");
				if(_overHidden)
				{
					this.gameObject.SetActive(false);
				}
				if(this.timerEndEventHandler != null)
				{
					this.timerEndEventHandler();
				}
			}
		}
		
		private void EventOnOperateOver(int opCode, int value)
		{
			this.EndInvoke();
		}
		
		private void EventOnGameReady()
		{
		}

		private void EventOnGameEnd(byte[] data)
		{
		}

		public void EndInvoke()
		{
			if(this.IsInvoking("TimeUpdate"))
			{
				this.CancelInvoke("TimeUpdate");
			}
			if(_overHidden)
			{
				this.gameObject.SetActive(false);
			}
		}
	}
