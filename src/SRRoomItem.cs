/*
 * One row in the tailor room's table list. It shows a table's number, player count, game type and
 * lock icon, and tries to seat the player when clicked. SRRoomManager creates the rows and hands
 * each one its TableData through Setinfo. A click on an unlocked table sends a sit request for the
 * table's FreeChair; on a locked table it opens the password panel instead.
 */
using UnityEngine;
using System.Text;
using sysUtility;

public class SRRoomItem : MonoBehaviour
{


    public GameObject TableID, Rate, Type, People, LockLogo;
    public TableData tableData;

    void Awake()
    {

    }

    void Start()
    {
        if (gameObject != null)
        {
            UIEventListener.Get(gameObject).onClick = SelfCallback;
        }
    }
    void SelfCallback(GameObject bt)
    {
        // Kind 10 tables hold 8 players and every other kind holds 3. A table at or above that
        // count is refused with an alert.
        int maxplayer = tableData.GameKindID == 10 ? 8 : 3; //耍刁子
        if (tableData.PeopleCount >= maxplayer)
        {
            UIManage.Instance.ShowAlert("提示", "房间已满", true, "确定");
            return;
        }
        if (tableData.TableLock == 0)
        {
            // For an unlocked table the game's player list is cleared first. The sit request then
            // carries an empty password encoded with code page 936, so cbPassLen is 0 and the
            // message is cut to Size minus 33 bytes with no password bytes added.
            DataManager.Instance.GameData.ClearPlayer();
            CMD_GR_UserSitReq cmd_sit = new CMD_GR_UserSitReq();
            int len = 0;
            byte[] msg = null;
            cmd_sit.wChairID = (ushort)tableData.FreeChair;
            cmd_sit.wTableID = (ushort)tableData.Number;

            cmd_sit.szTablePass = System.Text.Encoding.GetEncoding(936).GetBytes(string.Empty);
            cmd_sit.cbPassLen = (byte)cmd_sit.szTablePass.Length;
            byte[] temp = cmd_sit.ToArray();
            len = CMD_GR_UserSitReq.Size - 33;
            msg = new byte[len];
            Memory.CopyMemory(temp, 0, msg, 0, len);
            Debug.Log("请求上桌 椅子号：" + tableData.FreeChair);
            SocketManage.Instance.SendData(202, 101, msg, true);
        }
        else
        {
            //加密
            UIManage.Instance.ShowPanel("Prefabs/UI/Main/InputPassword");
            // The table and chair reach the password panel only if its Instance exists right after
            // ShowPanel.
            if (InputPassWord.Instance != null)
            {
                InputPassWord.Instance.SetInfo(tableData.Number, tableData.FreeChair);
            }
        }
    }

    /// <summary>
    /// An empty table removes its own row and asks the manager to re-lay out the grid. The fields
    /// below are still assigned from tdata.
    /// </summary>
    public void Setinfo(TableData tdata)
    {
        if (tdata.PeopleCount <= 0)
        {
            NGUITools.Destroy(gameObject);
            SRRoomManager.Instance.ResetGrid();
        }
        tableData = tdata;
        // Table numbers are shown one-based, so Number 0 is labeled 1, which is also the value the
        // manager's search matches.
        TableID.GetComponent<UILabel>().text = (tableData.Number + 1).ToString();
        People.GetComponent<UILabel>().text = tableData.PeopleCount.ToString() + "/3";
        if (tdata.TableLock == 1)
        {
            LockLogo.GetComponent<UISprite>().spriteName = "room_lock_logo";
        }
        else
        {
            LockLogo.GetComponent<UISprite>().spriteName = string.Empty;
        }
        // An unknown kind ID leaves the type label as it was. Kind 10 also replaces the /3
        // capacity with /8.
        switch (tableData.GameKindID)
        {
            case 3001:
                Type.GetComponent<UILabel>().text = "三精";
                break;
            case 333:
                Type.GetComponent<UILabel>().text = "五精";
                break;
            case 301:
                Type.GetComponent<UILabel>().text = "双别杆";
                break;
            case 10:
                Type.GetComponent<UILabel>().text = "耍刁子";
                People.GetComponent<UILabel>().text = tableData.PeopleCount.ToString() + "/8";
                break;
            default:
                break;
        }
    }
}

/// <summary>
/// Per-table state rebuilt by SRRoomManager. chair has 8 slots where 1 marks a taken seat.
/// FreeChair is -1 when no scanned chair is free, and Number is the zero-based table index.
/// </summary>
public class TableData
{
    public int GameKindID, TableLock, PlayStatus, PeopleCount, Rate, FreeChair, Number;
    public int[] chair;

    public TableData()
    {
        chair = new int[8];
        for (int i = 0; i < 8; i++)
        {
            chair[i] = 0;
        }
    }
}
