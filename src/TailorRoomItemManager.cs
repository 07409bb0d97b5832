/*
 * One clickable room entry built from a RoomVO. Start sets the label and title sprites and hides
 * the title when none is given. A click runs GotoRoom. For the gold server type it picks a random
 * tailor server of the room's kind, checks the entry coin, opens the SRRoom scene, reconnects and
 * sends the game server login. Otherwise a tailor or match room opens the matching main group.
 */
using System.Collections.Generic;
using UnityEngine;

public class TailorRoomItemManager : MonoBehaviour
{
    /// <summary>
    /// Set through SetKindID by the list builder and handed to SRRoomManager. vo.kindID, not this,
    /// is what selects the servers and the login data.
    /// </summary>
    private int KindID;
    public RoomVO vo;
    public UISprite label, title;
    public bool tailor,match;
    public int serverType;
    void Awake()
    {

    }
    void Start()
    {
        if (gameObject != null)
        {
            UIEventListener.Get(gameObject).onClick = SelfCallback;
        }
        if (vo != null)
        {
            label.spriteName = vo.label;
            if (string.IsNullOrEmpty(vo.title))
            {
                title.gameObject.SetActive(false);
            }else{
				title.spriteName = vo.title;
			}
        }
    }

    void Update()
    {

    }
    void GotoRoom()
    {
        if (serverType == CmdGlobal.GAME_GENRE_GOLD)
        {
            Global.serverType = 2;
            // RoomManager reads its own copy of the server type at the sit (the room row left it at 4)
            RoomManager.Instance.serverType = 2;
            Global.currentGameType = (GameType)vo.kindID;
			List<tagGameServer> servers = RoomManager.Instance.GetServers(GameServerType.Tailor, vo.kindID);
            if (servers.Count == 0) 
            {
                 UIManage.Instance.ShowAlert("提示", "未开启该类别房间", true, "确定");
                 return;
            }
            // Integer Range excludes its upper bound, so any index from 0 to Count minus 1 can be
            // picked.
            int index = UnityEngine.Random.Range(0, servers.Count);
            tagGameServer server = servers[index];

            // A failed entry-coin check returns before the socket is closed, so the current
            // connection stays open.
            if (!RoomManager.Instance.CheckEnterCoin(server.IEnterLimitScore))
            {
                return;
            }
            // The old connection is closed and the error handler added before Connect, so a
            // timeout on the new connection is caught.
            SocketManage.Instance.CloseSoket();
            EventDispatcher.addNetErrorEventHandler(EventOnNetError);
            if (servers.Count == 0)
            {
                UIManage.Instance.ShowAlert("提示", "未找到房间", true, "确定");
            }
            else
            {
                // The scene is shown before SetKindID because that call goes through
                // SRRoomManager.Instance, which is set in that manager's Awake.
                UIManage.Instance.ShowScene("Prefabs/UI/Main/SRRoom");
                SRRoomManager.Instance.SetKindID(KindID);
                Global.isTailor = true;
                // Room players are cleared unless a table change is under way, so seat counts are
                // rebuilt from the new server's data.
                if (DataManager.Instance != null && DataManager.Instance.RoomData != null && !Global.isChangeTable)
                {
                    DataManager.Instance.RoomData.ClearPlayer();
                }
                SocketManage.Instance.Connect(Utility.Int2IP((int)server.dwServerAddr), server.wServerPort);
                Global.GameRoomIP = Utility.Int2IP((int)server.dwServerAddr);
                Global.GameRoomPort = server.wServerPort;

                // Login data is built for vo.kindID and sent as 201, 102 right after Connect.
                SocketManage.Instance.SendData(201, 102, RoomManager.Instance.LoginGameServerData(vo.kindID), true);
            }
        }
        else if (vo.tailor)
        {
            UIManage.Instance.ShowMainGroup(MainGroup.TailorGroup);
            Global.MainUIGroupState = Global.EnumMainUIGroupState.TailorGroup;
        }
        else if (vo.match)
        {
            UIManage.Instance.ShowMainGroup(MainGroup.MatchGroup);
            Global.MainUIGroupState = Global.EnumMainUIGroupState.MatchGroup;
        }
    }
    void SelfCallback(GameObject bt)
    {
        GotoRoom();
    }

    public void SetKindID(int kind)
    {
        KindID = kind;
    }

    /// <summary>
    /// Unregisters itself first, so it handles one error per GotoRoom. Only a connect timeout shows
    /// an alert and hides the loading view.
    /// </summary>
    void EventOnNetError(SocketEvent netError)
    {
        EventDispatcher.removeNetErrorEventHandler(EventOnNetError);
        switch (netError)
        {
            case SocketEvent.ErrorConnectTimeout://SOCKET 连接超时
                UIManage.Instance.ShowAlert("提示", "连接服务器失败，请稍后再试或联系客服", true, "确定");
                UIManage.Instance.HideLoading();
                break;
            default:
                break;
        }

    }
}
