/*
 * Keeps the tailor room's table list in step with the game server and shows it as rows in a grid.
 * Network handlers are registered in Awake and removed in OnDestroy. Table info builds the
 * TableData array, SetTablePlayer recounts seats from the room's player list, and ShowTableList
 * draws a row per occupied table. User status changes recount seats and refresh or add rows, and
 * the search, create and refresh buttons act on the same array. KindID should be set before table
 * info arrives, since each table copies it.
 */
using System.Collections.Generic;
using UnityEngine;
using sysUtility;

//宣城精调房间
public class SRRoomManager : MonoBehaviour
{
    public int KindID;
    /// <summary>
    /// Start sets this to 0, and while it stays 0, destroying this object also closes the socket.
    /// Because it is public, other code can set it to keep the connection open.
    /// </summary>
    public int loadContral;

    public GameObject btn_Search, btn_Create, btn_Update, grid;
    public UIInput input_tableID;

    /// <summary>
    /// tableData stays null until the first table info event, and tableCount holds its length.
    /// </summary>
    private TableData[] tableData;
    int tableCount;

    #region 单例
    static SRRoomManager _instance = null;
    public static SRRoomManager Instance { get { return _instance; } }
    void Awake()
    {
        if (_instance == null)
            _instance = this;
        EventDispatcher.addTableInfoEventHandler(EventTableInfo);
        EventDispatcher.addTableStatusEventHandler(EventTableStatus);
        EventDispatcher.addUserStatusEventHandler(EventUserStatus);
    }
    #endregion
    void Start()
    {
        if (btn_Search != null)
        {
            UIEventListener.Get(btn_Search).onClick = Callback_btn_Search;
        }
        if (btn_Create != null)
        {
            UIEventListener.Get(btn_Create).onClick = Callback_btn_Create;
        }
        if (btn_Update != null)
        {
            UIEventListener.Get(btn_Update).onClick = Callback_btn_Update;
        }
        loadContral = 0;
    }

    void OnDestroy()
    {
        if (loadContral == 0)
        {
            SocketManage.Instance.CloseSoket();
        }
        EventDispatcher.removeTableInfoEventHandler(EventTableInfo);
        EventDispatcher.removeTableStatusEventHandler(EventTableStatus);
        EventDispatcher.removeUserStatusEventHandler(EventUserStatus);
    }

    void Update()
    {
    }
    //查找按钮回调
    void Callback_btn_Search(GameObject bt)
    {
        Debug.Log("查找");
        if (!SocketManage.Instance.GetConnected())
        {
            UIManage.Instance.HideScene(gameObject);
            UIManage.Instance.ShowAlert("提示", "与服务器断开连接，请重新进入房间！", true, "确定");
            return;
        }
        // Empty input only gets an alert.
        if (input_tableID.value == string.Empty || input_tableID == null)
        {
            UIManage.Instance.ShowAlert("提示", "请输入要查找的房间号", true, "确定");
            return;
        }
        // Input is compared with the one-based label, so typing 5 finds table Number 4. A match
        // with players replaces the whole grid with that single row. A match with no players gets
        // a not-found alert, as does reaching the last table without a match.
        for (int i = 0; i < tableCount; i++)
        {
            if (input_tableID.value == (tableData[i].Number + 1).ToString())
            {
                if (tableData[i].PeopleCount == 0)
                {
                    UIManage.Instance.ShowAlert("提示", "没有找到该房间", true, "确定");
                    return;
                }
                else
                {
                    ClearRoomItem();
                    GameObject rfab = Resources.Load("Prefabs/UI/Main/srRoomItem") as GameObject;
                    rfab = NGUITools.AddChild(grid, rfab);
                    rfab.GetComponent<SRRoomItem>().Setinfo(tableData[i]);
                    break;
                }
            }
            else if (i == tableCount - 1)
            {
                UIManage.Instance.ShowAlert("提示", "没有找到该房间", true, "确定");
            }
        }
    }
    //创建按钮回调
    void Callback_btn_Create(GameObject bt)
    {
        Debug.Log("创建");
        if (!SocketManage.Instance.GetConnected())
        {
            UIManage.Instance.HideScene(gameObject);
            UIManage.Instance.ShowAlert("提示", "与服务器断开连接，请重新进入房间！", true, "确定");
            return;
        }
        UIManage.Instance.ShowPanel("Prefabs/UI/Main/CreateTable");
    }
    //更新按钮回调
    void Callback_btn_Update(GameObject bt)
    {
        ShowTableList();
    }


    /// <summary>
    /// Picks the first empty table and sits in chair 0 with the given password. When every table
    /// has players it alerts and sends nothing.
    /// </summary>
    public void CreateTable(string password)
    {
        Debug.Log("创建桌子");
        DataManager.Instance.GameData.ClearPlayer();
        CMD_GR_UserSitReq cmd_sit = new CMD_GR_UserSitReq();
        int len = 0;
        byte[] msg = null;

        for (int i = 0; i < tableCount; i++)
        {
            if (tableData[i].PeopleCount == 0)
            {
                cmd_sit.wTableID = (ushort)tableData[i].Number;
                break;
            }
            if (i == tableCount - 1)
            {
                UIManage.Instance.ShowAlert("提示", "本房间满了，试试别的房间吧", true, "确定");
                return;
            }
        }

        cmd_sit.wChairID = 0;
        // The message length grows with the password: Size minus 33 plus its byte count in code
        // page 936. A 3-byte password gives Size minus 30.
        cmd_sit.szTablePass = System.Text.Encoding.GetEncoding(936).GetBytes(password);
        cmd_sit.cbPassLen = (byte)cmd_sit.szTablePass.Length;
        byte[] temp = cmd_sit.ToArray();
        len = CMD_GR_UserSitReq.Size - 33 + cmd_sit.szTablePass.Length;
        msg = new byte[len];
        Memory.CopyMemory(temp, 0, msg, 0, len);
        Debug.Log("请求上桌 数据大小: " + msg.Length);
        SocketManage.Instance.SendData(202, 101, msg, true);
    }

    public void SetKindID(int kindid)
    {
        KindID = kindid;
        Debug.Log("KindID:" + KindID);
    }

    #region 网络事件
    void EventTableInfo(CMD_GR_TableInfo Info)
    {
        InitTableData(Info);
        SetTablePlayer();
        ShowTableList();
    }

    /// <summary>
    /// Only reports with play status 0 are stored, updating that table's status and lock; other
    /// statuses leave the array as it is. wTableID indexes tableData directly, so it must be below
    /// tableCount.
    /// </summary>
    void EventTableStatus(CMD_GR_TableStatus status)
    {
        Log.Debug("桌号:" + status.wTableID);
        Log.Debug("游戏状态:" + status.bPlayStatus);
        if (status.bPlayStatus == 0)
        { //空闲中
            tableData[status.wTableID].PlayStatus = status.bPlayStatus;
            tableData[status.wTableID].TableLock = status.bTableLock;
        }
    }

    void EventUserStatus(CMD_GR_UserStatus userStatus)
    {
        // For status 2 with a real table, seats are recounted, then the row already showing that
        // table is refreshed. If no row shows it, a new row is added and the grid is re-laid out.
        if (userStatus.cbUserStatus == 2 && userStatus.wTableID != CMD.INVALID_TABLE)
        {//上桌
            SetTablePlayer();
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                SRRoomItem sr = grid.transform.GetChild(i).GetComponent<SRRoomItem>();
                if (sr.tableData.Number == userStatus.wTableID)
                {
                    sr.Setinfo(tableData[sr.tableData.Number]);
                    return;
                }
            }
            GameObject rfab = Resources.Load("Prefabs/UI/Main/SRRoomItem") as GameObject;
            rfab = NGUITools.AddChild(grid, rfab);
            rfab.GetComponent<SRRoomItem>().Setinfo(tableData[userStatus.wTableID]);
            grid.GetComponent<UIGrid>().repositionNow = true;
            grid.GetComponent<UIGrid>().Reposition();
        }
        else if (userStatus.cbUserStatus == 1 || userStatus.cbUserStatus == 0)
        {//离开
            SetTablePlayer();
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                SRRoomItem sr = grid.transform.GetChild(i).GetComponent<SRRoomItem>();
                sr.Setinfo(tableData[sr.tableData.Number]);
            }
        }
    }
    #endregion

    /// <summary>
    /// Rebuilds the array from scratch. Each entry gets Number equal to its index, the current
    /// KindID and a fixed Rate of 10. Info.TableStatus needs at least wTableCount entries.
    /// </summary>
    void InitTableData(CMD_GR_TableInfo Info)
    {
        tableCount = Info.wTableCount;
        tableData = new TableData[tableCount];

        for (int i = 0; i < tableCount; i++)
        {
            tableData[i] = new TableData();
            tableData[i].Number = i;
            tableData[i].GameKindID = KindID;
            tableData[i].Rate = 10;
            tableData[i].PlayStatus = Info.TableStatus[i].bPlayStatus;
            tableData[i].TableLock = Info.TableStatus[i].bTableLock;
        }
    }

    /// <summary>
    /// Resets each table to zero people, FreeChair -1 and all chairs empty. It then counts each
    /// seated room player and marks their chair. The keys are copied into a list before the loop.
    /// </summary>
    void SetTablePlayer()
    {
        for (int i = 0; i < tableCount; i++)
        {
            tableData[i].PeopleCount = 0;
            tableData[i].FreeChair = -1;
            for (int j = 0; j < tableData[i].chair.Length; j++)
            {
                tableData[i].chair[j] = 0;
            }
        }
        RoomData rdata = DataManager.Instance.RoomData;
        Dictionary<uint, GamePlayer> dicPlayers = rdata.GetRoomPlayers();
        List<uint> keyList = new List<uint>(dicPlayers.Keys);
        foreach (uint key in keyList)
        {
            GamePlayer gPlayer = dicPlayers[key];
            if (gPlayer.wTableID != CMD.INVALID_TABLE)
            {
                // wChairID must be below 8, the size of chair, and wTableID must be below
                // tableCount.
                tableData[gPlayer.wTableID].PeopleCount++;
                tableData[gPlayer.wTableID].chair[gPlayer.wChairID] = 1;
            }
        }
        // The scan keeps the last free chair it meets, so the highest free index wins: seats
        // [1,0,0] give FreeChair 2. Kind 10 continues through chairs 3 to 7. If every scanned
        // chair is taken, FreeChair stays -1.
        for (int i = 0; i < tableCount; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (tableData[i].chair[j] == 0)
                {
                    tableData[i].FreeChair = j;
                }
            }
            if (KindID == 10)
            {
                for (int j = 3; j < 8; j++)
                {
                    if (tableData[i].chair[j] == 0)
                    {
                        tableData[i].FreeChair = j;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The grid is cleared first so rows are not duplicated, and only occupied tables get a row, so
    /// empty tables never show.
    /// </summary>
    void ShowTableList()
    {
        ClearRoomItem();
        for (int i = 0; i < tableCount; i++)
        {
            if (tableData[i].PeopleCount != 0)
            {
                GameObject rfab = Resources.Load("Prefabs/UI/Main/SRRoomItem") as GameObject;
                rfab = NGUITools.AddChild(grid, rfab);
                rfab.GetComponent<SRRoomItem>().Setinfo(tableData[i]);
            }
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
        grid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// DestroyImmediate lowers childCount at once. With deferred destruction the loop would keep
    /// finding the same first child and never end.
    /// </summary>
    void ClearRoomItem()
    {
        while (grid.transform.childCount > 0)
        {
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Linear membership test that returns false for an empty array.
    /// </summary>
    bool IsNumberInNumbers(int number, int[] numbers)
    {
        for (int i = 0; i < numbers.Length; i++)
        {
            if (number == numbers[i])
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Called by a row that has removed itself, so the grid closes the gap.
    /// </summary>
    public void ResetGrid()
    {
        grid.GetComponent<UIGrid>().repositionNow = true;
        grid.GetComponent<UIGrid>().Reposition();
    }
}
