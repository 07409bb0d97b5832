/*
 * Settings sub-panel that wires the music, effects and card-back switches and the account-switch
 * button. On start it brings the switch visuals in line with the values saved in PlayerPrefs. Each
 * switch handler reads the switch's State and turns the matching SoundManager channel on or off.
 * The card-back handler instead stores the chosen pattern both in PlayerPrefs and in Global.
 */
using System;
using UnityEngine;

public class SettingPanelManager : MonoBehaviour
{
    //音乐开关
    public GameObject musicbtnonoff;
    //音效开关
    public GameObject soundbtnonoff;
    public GameObject selectbtn;
    //卡牌开关
    public GameObject m_goCardSelectBtn;

    private void Start()
    {
        if (musicbtnonoff != null)
        {
            UIEventListener.Get(musicbtnonoff).onClick = MusicBtnOnOff;
        }

        if (soundbtnonoff != null)
        {
            UIEventListener.Get(soundbtnonoff).onClick = SoundBtnOnOff;
        }
        if (selectbtn != null)
        {
            UIEventListener.Get(selectbtn).onClick = SelectBtn;
        }
        if (m_goCardSelectBtn != null)
        {
            UIEventListener.Get(m_goCardSelectBtn).onClick = CardSelectBtnClick;
        }
        SetSoundButtonState();
    }
    //切换账号按钮，这里主要是关闭socket，清除数据管理对象，返回登陆页面
    private void SelectBtn(GameObject go)
    {
        SocketManage.Instance.CloseSoket();  //关闭socket连接
        PlayerPrefs.SetString("password", "");  //忘记密码，由下一个用户输入
        NGUITools.Destroy(GameObject.Find("Manager"));     //清除数据管理对象
        NGUITools.Destroy(GameObject.Find("MsgPanel"));      //清除聊天面板
        Application.LoadLevel("Login");    //加载登陆场景
        Global.isGetReward = false;     //清空每日领取界面的一些参数
        Global.isVIP = false;
    }

    //卡背按钮，根据开关状态保存卡背样式
    private void CardSelectBtnClick(GameObject go)
    {
        UIOnOffSwitchButton switchbutton = m_goCardSelectBtn.GetComponent<UIOnOffSwitchButton>();
        // Only the OFF and ON states map to a pattern; any other state saves nothing.
        if (switchbutton.State == UIOnOffSwitchButtonState.OFF)
        {
            PlayerPrefs.SetInt("CardPatternType", Convert.ToInt32(CardPatternType.Normal));
            Global.playerCardPatternType = CardPatternType.Normal;
        }
        else if (switchbutton.State == UIOnOffSwitchButtonState.ON)
        {
            PlayerPrefs.SetInt("CardPatternType", Convert.ToInt32(CardPatternType.Salix));
            Global.playerCardPatternType = CardPatternType.Salix;
        }

    }

    private void SoundBtnOnOff(GameObject go)
    {
        UIOnOffSwitchButton switchbutton = soundbtnonoff.GetComponent<UIOnOffSwitchButton>();
        if (switchbutton.State == UIOnOffSwitchButtonState.OFF)
        {
            SoundManager.Instance.CloseEfSound();
        }
        if (switchbutton.State == UIOnOffSwitchButtonState.ON)
        {
            SoundManager.Instance.OpenEfSound();
        }
    }
    private void MusicBtnOnOff(GameObject go)
    {
        UIOnOffSwitchButton switchbutton = musicbtnonoff.GetComponent<UIOnOffSwitchButton>();
        if (switchbutton.State == UIOnOffSwitchButtonState.OFF)
        {
            SoundManager.Instance.CloaseBgSound();
        }
        if (switchbutton.State == UIOnOffSwitchButtonState.ON)
        {
            SoundManager.Instance.OpenBgSound();
        }
    }
    private void SetSoundButtonState()
    {
		//声音开关
        UIOnOffSwitchButton tempSyB = soundbtnonoff.GetComponent<UIOnOffSwitchButton>();
		//音乐开关
        UIOnOffSwitchButton tempBGB = musicbtnonoff.GetComponent<UIOnOffSwitchButton>();
		//卡背选择
        UIOnOffSwitchButton tempCB = m_goCardSelectBtn.GetComponent<UIOnOffSwitchButton>();
        // The switches are toggled with ChangeState rather than set, so this relies on each one
        // starting in its default state. A value of -1 saved under "EfSound" or "BgSound" flips
        // that switch once. For the card switch, GetInt returns 0 both for a stored 0 and for a
        // missing key, so a fresh install also flips it.
        if (PlayerPrefs.GetInt("EfSound") == -1)
        {    
			tempSyB.ChangeState(); 
        }
        if (PlayerPrefs.GetInt("BgSound") == -1)
        {
			tempBGB.ChangeState(); 
        }
        if (PlayerPrefs.GetInt("CardPatternType") == 0)
        {
			tempCB.ChangeState();
        }
    }
	
}
