/*
 * A clickable entry in the match server list. SetInfo stores a tagGameServer and shows its decoded
 * server name on the label. A click runs GotoRoom, which checks the entry coin limit, closes the
 * current socket, connects to the stored server's address and port, and sends a login request for
 * its kind. A connect timeout reported through the net-error event hides the loading indicator and
 * shows an alert, and the handler removes itself on its first call.
 */
using UnityEngine;

public class MatchListItemManager : MonoBehaviour {


    public GameObject Lable;

    /// <summary>
    /// Set only by SetInfo and read by GotoRoom, so SetInfo has to run before the entry is clicked.
    /// </summary>
    private tagGameServer Server;

   
    void Start() {
        if (gameObject != null) {
            // The listener sits on the item's own GameObject, so a click anywhere on the entry
            // runs GotoRoom.
            UIEventListener.Get(gameObject).onClick = SelfCallback;
        }

    }




    private void GotoRoom() {
        Global.currentGameType = (GameType)Server.wKindID;
        // When CheckEnterCoin rejects IEnterLimitScore, this returns before the socket is touched,
        // so the existing connection stays open.
        if (!RoomManager.Instance.CheckEnterCoin(Server.IEnterLimitScore)) {
            return;
        }
        SocketManage.Instance.CloseSoket();
        // Registered before Connect so that a connection failure reaches EventOnNetError; the
        // handler unregisters itself the first time it runs.
        EventDispatcher.addNetErrorEventHandler(EventOnNetError);

        if (DataManager.Instance != null && DataManager.Instance.RoomData != null && !Global.isChangeTable) {
            DataManager.Instance.RoomData.ClearPlayer();
        }
        if (Server != null) {
            UIManage.Instance.ShowLoading(10);
            // dwServerAddr is cast to int for Int2IP, and the same address and port are also
            // written to Global.GameRoomIP and GameRoomPort.
            SocketManage.Instance.Connect(Utility.Int2IP((int)Server.dwServerAddr), Server.wServerPort);
            Global.GameRoomIP = Utility.Int2IP((int)Server.dwServerAddr);
            Global.GameRoomPort = Server.wServerPort;
            SocketManage.Instance.SendData(201, 102, RoomManager.Instance.LoginGameServerData(Server.wKindID), true);
        }
        else {
            UIManage.Instance.ShowAlert(string.Empty, "进入房间失败!", true, "确定", null);
        }
    }

    private void SelfCallback(GameObject bt) {
        GotoRoom();
    }

    public void SetInfo(tagGameServer server) {

        string gameName = Utility.GetPlatfromEncodingString(server.szServerName);

        Lable.GetComponent<UILabel>().text = gameName;
        Server = server;



    }

    #region 网络处理
    private void EventOnNetError(SocketEvent netError) {
        // Removing the handler first stops handlers from piling up across clicks. Only
        // ErrorConnectTimeout shows an alert; other events just hide the loading indicator.
        EventDispatcher.removeNetErrorEventHandler(EventOnNetError);
        UIManage.Instance.HideLoading();

        switch (netError) {
            case SocketEvent.ErrorConnectTimeout:
                UIManage.Instance.ShowAlert("提示", "连接服务器失败，请稍后再试或联系客服", true, "确定", null);
                UIManage.Instance.HideLoading();
                break;
        }

    }
   #endregion



}
