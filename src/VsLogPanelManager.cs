/*
 * Fills one match-record row with the time and coin text, plus a win, draw or loss sprite chosen
 * by the sign of coin parsed as an int.
 */
using UnityEngine;
using System;
using LitJson;

public class VsLogPanelManager : MonoBehaviour
{

    public UILabel lb_time;
    public UILabel lb_coin;
    public UISprite lb_WinorLost;



    public void SetLogInfo(string time, string coin)
    {
        try
        {
            lb_time.text = time;
            lb_coin.text = coin;
            // e.g. "-30" picks userinfo_loselog; coin text that is not an integer throws
            // FormatException, which is logged, leaving the sprite unchanged while the labels
            // already show the text.
            if (Convert.ToInt32(coin) > 0)
            {
                lb_WinorLost.spriteName = "userinfo_winlog";
            }
            if (Convert.ToInt32(coin) == 0)
            {
                lb_WinorLost.spriteName = "userinfo_pinlog";
            }
            if (Convert.ToInt32(coin) < 0)
            {
                lb_WinorLost.spriteName = "userinfo_loselog";
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
