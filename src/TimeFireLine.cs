using UnityEngine;

/// <summary>
/// Seat countdown of GameMultiManager, the same as Timer: it ticks once a second, plays the warn
/// sound in the last warnSec seconds, and at zero hides itself and calls the end handler. An
/// operate-over event or EndInvoke (also reached by NGUITools.Broadcast("EndInvoke")) stops it
/// without calling the handler.
/// </summary>
public class TimeFireLine : MonoBehaviour
{
    public GameObject number;

    private int _startSec;
    private int _warnSec;
    private string _warnSound;
    private TimerEndEventHandler timerEndEventHandler;

    //定义操作倒计时事件
    public delegate void TimerEndEventHandler();

    void Start()
    {
        EventGameDispatcher.addGameOperateOverEventHandler(EventOnOperateOver);
    }

    void OnDestroy()
    {
        EventGameDispatcher.removeGameOperateOverEventHandler(EventOnOperateOver);
    }

    public void TimerRun(int startSec, TimerEndEventHandler func = null, int warnSec = 0, string warnSound = null)
    {
        _startSec = startSec;
        _warnSec = warnSec;
        _warnSound = warnSound;
        timerEndEventHandler = func;
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // One repeating tick at a time; a new TimerRun only resets the values.
        if (!IsInvoking("TimeUpdate"))
        {
            InvokeRepeating("TimeUpdate", 0f, 1f);
        }
    }

    private void TimeUpdate()
    {
        _startSec--;
        number.GetComponent<UILabel>().text = _startSec.ToString();
        if (_warnSec > 0 && _warnSound != null && _startSec <= _warnSec && SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayEfSound(_warnSound);
        }
        if (_startSec <= 0)
        {
            CancelInvoke("TimeUpdate");
            // Hidden before the handler runs, so the handler may start it again.
            gameObject.SetActive(false);
            if (timerEndEventHandler != null)
            {
                timerEndEventHandler();
            }
        }
    }

    private void EventOnOperateOver(int opCode, int value)
    {
        EndInvoke();
    }

    /// <summary>
    /// Stops the countdown and hides it, without calling the end handler.
    /// </summary>
    public void EndInvoke()
    {
        if (IsInvoking("TimeUpdate"))
        {
            CancelInvoke("TimeUpdate");
        }
        gameObject.SetActive(false);
    }
}
