/*
 * Builds the list of running matches once, from Start. Display asks RoomManager for kind 3001
 * servers of type Match or MatchT, depending on Global.serverType. If there are none it alerts and
 * stops. Otherwise it adds a certificate panel under the UI root and one MatchListItem row per
 * server, then re-lays out the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchListGroupManger : MonoBehaviour
{
    public GameObject grid;

    #region 单例
    static MatchListGroupManger _instance = null;
    public static MatchListGroupManger Instance { get { return _instance; } }

    void Awake()
    {
        if (_instance == null)
            _instance = this;
    }
    #endregion
    void Start()
    {
        Display();
    }

    void Display()
    {
        List<tagGameServer> matches;
        if (Global.serverType == GameConst.SERVER_TYPE_MATCH)
        {
            matches = RoomManager.Instance.GetServers(GameServerType.Match, 3001);
        }
        else
        {
            matches = RoomManager.Instance.GetServers(GameServerType.MatchT, 3001);
        }
        // With no servers the alert is the only output, and neither the certificate panel nor any
        // row is created.
        if (matches.Count == 0)
        {
            UIManage.Instance.ShowAlert(string.Empty, "当前没有开启任何比赛", true, "确定");
            return;
        }
        GameObject tipspanel = Resources.Load("Prefabs/UI/Match/MatchCertPanel_D") as GameObject;
        tipspanel = NGUITools.AddChild(UIManage.Instance.UIRoot, tipspanel);
        foreach (tagGameServer server in matches)
        {
            GameObject rfab = Resources.Load("Prefabs/UI/Match/MatchListItem") as GameObject;
            rfab = NGUITools.AddChild(grid, rfab);
            MatchListItemManager item = rfab.GetComponent<MatchListItemManager>();
            item.SetInfo(server);
        }
        // Rows follow the order RoomManager returned, and the grid is repositioned once after all
        // are added.
        grid.GetComponent<UIGrid>().repositionNow = true;
        grid.GetComponent<UIGrid>().Reposition();
    }
}
