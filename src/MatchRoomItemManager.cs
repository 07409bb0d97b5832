/*
 * A room-type button. A click copies its serverType into Global and RoomManager, then either shows
 * the timed-match list group or joins a match server directly. The direct path picks a random
 * server from RoomManager's MatchT servers for kind 3001, checks the entry coin limit, closes the
 * socket, connects, and sends the login request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MatchRoomItemManager : MonoBehaviour {


    public int serverType;


    void Awake() {
    }

    // Use this for initialization
    void Start() {
        UIEventListener.Get(gameObject).onClick = OnSelfClick;
    }

    private void OnSelfClick(GameObject go)
    {
        Global.serverType = serverType;
        RoomManager.Instance.serverType = serverType;

        if (Global.serverType == GameConst.SERVER_TYPE_MATCH)
        {
            ShowMatchList();
        }
        else
        {
            EventOk();
        }
    }
    #region 展示定时赛的列表界面
    private void ShowMatchList()
    {
        UIManage.Instance.ShowMainGroup(MainGroup.MatchListGroup);
        Global.MainUIGroupState = Global.EnumMainUIGroupState.MatchListGroup;
    }
    #endregion


    #region 事件方法
    private void EventOk() {
        UIManage.Instance.ShowLoading(10);


        // Servers are looked up with the fixed kind 3001, and the same kind goes into the login
        // data below.
        List<tagGameServer> servers = RoomManager.Instance.GetServers(GameServerType.MatchT, 3001);

        if (servers.Count == 0) {
            UIManage.Instance.HideLoading();
            UIManage.Instance.ShowAlert("提示", "现在没有比赛!", true, "确定", null);
            return;
        }

        // Integer Range excludes its upper bound, so rd is always a valid index; with 3 servers it
        // is 0, 1 or 2.
        int rd = UnityEngine.Random.Range(0, servers.Count);
        Debug.Log("Random=" + rd);
        tagGameServer server = servers[rd];

        // A failed check returns before the current socket is closed and before room players are
        // cleared.
        if (!RoomManager.Instance.CheckEnterCoin(server.IEnterLimitScore)) {
            return;
        }
        SocketManage.Instance.CloseSoket();

        if (DataManager.Instance != null && DataManager.Instance.RoomData != null && !Global.isChangeTable) {
            DataManager.Instance.RoomData.ClearPlayer();
        }

        SocketManage.Instance.Connect(Utility.Int2IP((int)server.dwServerAddr), server.wServerPort);
        Global.GameRoomIP = Utility.Int2IP((int)server.dwServerAddr);
        Global.GameRoomPort = server.wServerPort;
        SocketManage.Instance.SendData(201, 102, RoomManager.Instance.LoginGameServerData(3001), true);

    }

    #endregion

}
