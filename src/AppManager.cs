/*
 * Handles app-wide lifecycle and the Android back key. Start sets up crash reporting and an
 * analytics session, keeps the screen awake and caps the frame rate at 30. Update maps Escape to
 * closing the topmost popup, leaving the current screen or asking to quit, choosing by which UI
 * clones and manager singletons exist. The focus and pause callbacks share m_bIsPause,
 * m_fPauseTime and StartTime. They use them to reconnect after a long absence, warn after a lost
 * game link, and switch 托管 (managed play) on when the app is paused and off when focus returns.
 */
using UnityEngine;
using LitJson;
using System;
using sysUtility;

public class AppManager : MonoBehaviour
{
    //应用程序状态
    public enum AppManagerState
    {
        STATE_STOP, STATE_ADD_SCRIPT, STATE_CHECK_VERSION, STATE_INIT_UI
    }

    private bool m_bIsPause = false;
    private long m_fPauseTime = 0; // Unix time in ms; a float would round it to steps of about 131 s
    /// <summary>
    /// Stamped in Start and on each focus loss; on focus gain it is compared with NowTime to
    /// measure how long the app was away.
    /// </summary>
    private System.DateTime StartTime;
    private System.DateTime NowTime;
    /// <summary>
    /// Makes the first OnApplicationFocus call skip the reconnect check, because no focus loss has
    /// stamped StartTime through this path yet.
    /// </summary>
    private bool IsFirstLogin = true; //首次登录

    /// <summary>
    /// Static, so it is shared by every AppManager. Start moves it to STATE_ADD_SCRIPT and the next
    /// Update moves it back to STATE_STOP.
    /// </summary>
    static AppManagerState state = AppManagerState.STATE_STOP;

    void Awake()
    {
        // Registered in Awake so that messages logged from Start onward already reach OnLog.
        Application.RegisterLogCallback(OnLog);
    }

    //程序开始
    void Start()
    {
        Debug.Log("AppManager start");

        //第三方调试定位
        TNCrashHelper.Init();

        //TalkingData统计
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "MELRATOR357");

        StartTime = System.DateTime.Now;
        Device.Run();

        // NeverSleep keeps the display from dimming during long turns without touch input.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // 设置帧率
        Application.targetFrameRate = 30;
        //初始化应用管理器
        state = AppManagerState.STATE_ADD_SCRIPT;

    }

    void Update()
    {
        //监测物理键Esc
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Unity names prefab instances with a "(Clone)" suffix, so these lookups find spawned
            // UI by prefab name and return null when none is open.
            GameObject obj_gmaeGroup = GameObject.Find("GameGroup(Clone)");	//检测大厅组
            GameObject obj_SceneUiRoot = GameObject.Find("SceneUIRoot(Clone)");	//检测场景界面

            GameObject Mask = GameObject.Find("Mask(Clone)");                   //遮罩
            GameObject AlertPrefab = GameObject.Find("AlertPrefab(Clone)");     //提示框
            GameObject MessageBox = GameObject.Find("MessageBox(Clone)");       //消息框
            GameObject CommonTip = GameObject.Find("CommonTip(Clone)");         //消息框2

            // In the lobby with no scene UI manager and no popup, mask or tip open, Escape asks
            // before quitting; ExitApp is the confirm callback.
            if (obj_gmaeGroup != null && SceneUIRootManager.Instance == null && AlertPrefab == null && MessageBox == null && CommonTip == null && Mask == null)
            {
                UIManage.Instance.ShowMessageBox(string.Empty, "你确定要退出游戏吗？", ExitApp);
            }
            else if (obj_SceneUiRoot != null)
            {
                // Inside scene UI one Escape press closes a single layer, in the order alert,
                // message box, tip, mask. Only when none of these is open does it hide the scene
                // itself.
                if (AlertPrefab != null)
                {
                    NGUITools.Destroy(AlertPrefab);
                }
                else if (MessageBox != null)
                {
                    UIManage.Instance.HideMessageBox();
                }
                else if (CommonTip != null)
                {
                    UIManage.Instance.HideCommonTip();
                }
                else if (Mask != null)
                {
                    NGUITools.Destroy(Mask);
                }
                else
                {
                    UIManage.Instance.HideScene(obj_SceneUiRoot);
                }
            }
            else if (MessageBox != null)
            {
                // Outside the lobby and scene UI, popups close in a different order: message box,
                // then tip, then alert, then mask.
                UIManage.Instance.HideMessageBox();
            }
            else if (CommonTip != null)
            {
                UIManage.Instance.HideCommonTip();
            }
            else if (AlertPrefab != null)
            {
                NGUITools.Destroy(AlertPrefab);
            }
            else if (Mask)
            {
                NGUITools.Destroy(Mask);
            }
            else if (MatchGroupManager.Instance != null)
            {
                // In the match group, Escape destroys the cert panel object when
                // MatchDescribe_js.Instance exists; otherwise it returns to the previous group.
                if (MatchDescribe_js.Instance != null)
                {
                    NGUITools.Destroy(GameObject.Find("MatchCertPanel(Clone)"));
                }
                else
                {
                    UIManage.Instance.ShowLastGroup();
                }
            }
            else if (LoginManager.Instance != null)
            {
                // On the login screen Escape always asks to quit.
                UIManage.Instance.ShowMessageBox(string.Empty, "你确定要退出游戏吗？", ExitApp);
            }
            else if (TailorGroupManager.Instance != null || RoomGroupManager.Instance != null)
            {
                UIManage.Instance.ShowLastGroup();
            }
        }

        // Only STATE_ADD_SCRIPT is handled; every other state does nothing here.
        switch (state)
        {
            case AppManagerState.STATE_ADD_SCRIPT:
                state = AppManagerState.STATE_STOP;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Takes the button GameObject only to fit the message box callback signature; Application.Quit
    /// has no effect in the editor.
    /// </summary>
    void ExitApp(GameObject btn)
    {
        Application.Quit();
    }

    //当游戏程序窗口获得或失去焦点时
    void OnApplicationFocus(bool focusStatus)
    {
        // Measures how long the app was away. For example, focus lost at 10:00 and regained at
        // 12:05 gives 2.08 h, which triggers a reconnect, version check and game-list refresh;
        // regained at 11:30 gives 1.5 h and nothing happens. The reconnect runs only if
        // MainManager exists.
        if (!IsFirstLogin)
        {
            if (!focusStatus)
            {
                StartTime = System.DateTime.Now;
            }
            else
            {
                NowTime = System.DateTime.Now;

                if ((NowTime - StartTime).TotalHours >= 2)
                {
                    //断线重连
                    if (MainManager.Instance != null)
                    {
                        SocketManage.Instance.ConnectLoginServer();
                        //重新刷新版本
                        MainManager.Instance.CheckVersion();
                        //重新刷新互动平台列表
                        SendUtilsPlatform.SendRequestGamelist();
                    }
                }
            }
        }

        // Cleared after every call, so from the second focus event on the absence check runs.
        IsFirstLogin = false;

        if (GameMatchManager.Instance != null || GameMultiManager.Instance != null || GameSBGManager.Instance != null || GameMELRATORManager.Instance != null)
        {
            // m_bIsPause is true only while the last OnApplicationPause call passed true and no
            // focus gain has cleared it. For example, paused at 1,000,000 ms and checked at
            // 1,061,000 ms gives 61,000 > 60,000, so the alert shows. A stamp of 0 skips the time
            // test but not the socket test.
            if (m_bIsPause)
            {
                // m_fPauseTime is a Unix timestamp compared against 60 * 1000, so it is taken as
                // milliseconds: more than 60 s paused, or no socket, shows an alert whose OK closes
                // the socket and goes back to Main.
                if (!SocketManage.Instance.GetConnected() || (m_fPauseTime > 0 && Utility.GetNowUnixTimeStamp() - m_fPauseTime > 60 * 1000))
                {
                    Log.Debug("Focus Time:" + m_fPauseTime);
                    UIManage.Instance.ShowAlert("提示", "已与服务器断开连接，请重新进入", true, "确定", SocketManage.Instance.OnDeath);
                }
            }
        }

        // Runs after the check above has read the pause state; clearing it earlier would stop that
        // check from ever firing.
        if (focusStatus)
        {
            m_bIsPause = false;
            m_fPauseTime = 0;
        }

        // Only while one of the four game managers exists: focus loss does nothing further, and
        // focus gain switches managed play off.
        if (GameMatchManager.Instance != null || GameMultiManager.Instance != null || GameSBGManager.Instance != null || GameMELRATORManager.Instance != null)
        {
            if (!focusStatus)
            {
                return;
            }
            CmdHuapai.CMD_C_TUO_GUAN cmd = new CmdHuapai.CMD_C_TUO_GUAN();
            // Convert.ToByte(false) is 0 and ToByte(true) is 1; the byte is the on/off flag the
            // server reads.
            cmd.bTuoGuan = System.Convert.ToByte(false);
            cmd.wChairID = (ushort)DataManager.Instance.GameData.meChairID;
            Debug.Log("发送取消托管");
            // Passes true as the last argument, where the pause path passes false.
            SocketManage.Instance.SendData((ushort)SocketCmd.MDM_GF_GAME, (ushort)SocketCmd.MeSubTuoGuan, cmd.ToArray(), true);
            SocketManage.Instance.CheckLife();
        }
    }

    //当游戏应用程序状态为暂停或恢复时
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause");
        // Overwritten on both pause and resume, so after OnApplicationPause(false) the flag is
        // false and the timestamp holds the resume time.
        m_bIsPause = pauseStatus;
        m_fPauseTime = Utility.GetNowUnixTimeStamp();
        Log.Debug("Pause Time:" + m_fPauseTime);
        // Only a pause (true) inside a game sends managed play on; a resume returns here.
        if (GameMatchManager.Instance != null || GameMultiManager.Instance != null || GameSBGManager.Instance != null || GameMELRATORManager.Instance != null)
        {
            if (!pauseStatus)
            {
                return;
            }
            CmdHuapai.CMD_C_TUO_GUAN cmd = new CmdHuapai.CMD_C_TUO_GUAN();
            cmd.bTuoGuan = System.Convert.ToByte(true);
            cmd.wChairID = (ushort)DataManager.Instance.GameData.meChairID;
            Debug.Log("发送托管");
            // sent at once, not queued: no Update runs while the app is in the background
            SocketManage.Instance.SendData((ushort)SocketCmd.MDM_GF_GAME, (ushort)SocketCmd.MeSubTuoGuan, cmd.ToArray(), false);
        }
    }

    //当游戏程序退出时
    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Ends the analytics session opened in Start.
    /// </summary>
    void OnDestroy()
    {
        //TalkingData释放
        TalkingDataGA.OnEnd();
    }

    /// <summary>
    /// Wraps each captured log entry between marker lines and prints it as type|message|stacktrace.
    /// </summary>
    void OnLog(string message, string stacktrace, LogType type)
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++");
        Debug.Log(type + "|" + message + "|" + stacktrace);
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++");
    }

}
