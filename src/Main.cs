/*
 * Boots the client as a Unity component with a small state machine driven by frames. Start calls
 * Device.Run and moves to STATE_ADD_SCRIPT. On the next Update, a SocketManage component is added
 * to this object if it is missing, and the state becomes STATE_STOP, where Update does nothing
 * more. STATE_CHECK_VERSION only logs and stops. STATE_INIT_UI has no case and falls into default.
 */
using UnityEngine;
using sysUtility;

public class Main : MonoBehaviour
{
    public const int STATE_STOP = 0;

    public const int STATE_ADD_SCRIPT = 1;

    /// <summary>
    /// 检测版本状态
    /// </summary>
    public const int STATE_CHECK_VERSION = 2;

    public const int STATE_INIT_UI = 3;

    int state = STATE_STOP;

    /// <summary>
    /// Counts Update calls since the last GotoState, which resets it to 0.
    /// </summary>
    int frame = 0;



    // Use this for initialization
    void Start()
    {
        Device.Run();

        GotoState(STATE_ADD_SCRIPT);
    }

    // Update is called once per frame
    void Update()
    {
        frame++;

        switch (state)
        {
            case STATE_ADD_SCRIPT:
                Log.Debug("STATE_ADD_SCRIPT");
                // The null check keeps a second SocketManage from being attached when this state
                // is entered again.
                if (this.gameObject.GetComponent<SocketManage>() == null)
                {
                    this.gameObject.AddComponent("SocketManage");
                }

                GotoState(Main.STATE_STOP);
                break;

            case STATE_CHECK_VERSION:
                Log.Debug("STATE_CHECK_VERSION");
                GotoState(Main.STATE_STOP);
                break;

            case STATE_STOP:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Resets the frame counter before switching, so each state begins counting from 0.
    /// </summary>
    void GotoState(int state)
    {
        this.frame = 0;
        this.state = state;
    }


    void OnApplicationPause()
    {

    }

    void OnApplicationFocus()
    {

    }
}
