/*
 * Shows login, logout and reconnect events to the player as tips, with status code and user name.
 */
using UnityEngine;
using gotye;

public class ListenerLogin : LoginListener
{
    // 登录成功之后，user为登录的用户
    public void onLogin(GotyeStatusCode code, GotyeUser user)
    {
        // Shown for every status code, not only success.
        GotyeManager.Instance.ShowTip("用户登录：" + user.Name + " code = " + code);

    }
    public void onLogout(GotyeStatusCode code)
    {
        GotyeManager.Instance.ShowTip("用户登出：" + "code = " + code);
    }

    public void onReconnecting(GotyeStatusCode code, GotyeUser currentUser)
    {
        GotyeManager.Instance.ShowTip( "用户重新连接：" + "code = " + code + " id = " + currentUser.Name );
    }
}
