/*
 * Shows the end-of-game results for the multi-player mode. Display clears old rows, then builds
 * one row per player with name, score, hu point and a win, lose or draw label, and fills the
 * service-fee line. Each button raises its game event (ready, return or exit), then destroys the
 * panel and unloads unused assets. Start hides the return button in tailor mode or on a
 * record-game server.
 */
using System.Collections.Generic;
using NetWork;
using UnityEngine;

public class MultiGameSettlementPanelManager:MonoBehaviour {
    public GameObject mContainer;
    public GameObject mTable;
    public GameObject mBtnReturn;
    public GameObject mBtnReady;
    public GameObject mBtnExit;
    public UILabel mLabelTax;
    /// <summary>
    /// Display destroys every object in this list before it draws.
    /// </summary>
    private List<GameObject> mRows = new List<GameObject>();
    public Font font;
	
	private void Start() {
        if(mBtnReady!=null){
            UIEventListener.Get(mBtnReady).onClick = EventOnBtnReadyClick;
        }
        if (mBtnReturn != null)
        {
            UIEventListener.Get(mBtnReturn).onClick = EventOnBtnReturnClick;
        }
        if(mBtnExit!=null){
            UIEventListener.Get(mBtnExit).onClick = EventOnBtnExitClick;
        }
        //补牌模式和游戏记录要屏蔽起再来一局的显示
        if (Global.isTailor||Global.serverType == (int)ServerType.RECORD_GAME)
        {
            // mBtnReturn is used here without the null check used for the listeners, so the prefab
            // must assign it whenever this condition can be true.
            mBtnReturn.SetActive(false);
        }
	}
	
	private void Update() {
	
	}

    private void EventOnBtnReadyClick(GameObject go) {
        EventGameDispatcher.EventGameReady();
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    private void EventOnBtnReturnClick(GameObject go) {
        EventGameDispatcher.EventGameReturn();
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
   
    private void EventOnBtnExitClick(GameObject go) {
        EventGameDispatcher.EventGameExit();
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void Display(CmdHuapaiMulti.CMD_S_GameEnd GameEndData, Dictionary<int, string> players)
    {
        // The first row sits at local y 175 and each following row is 50 units lower.
        var y = 175f;
        var x = 0f;
        foreach (var gameObject in mRows)
        {
            NGUITools.Destroy(gameObject);
        }
        Resources.UnloadUnusedAssets();
        // The key list follows the dictionary's enumeration order. Each key also indexes
        // lGameScore and lHuPoint, so every key must be a valid index into both arrays.
        List<int> ids = new List<int>(players.Keys);
        int index = 0;
        foreach (var player in ids)
        {
            var row = DrawRow(index, x, y);
            // Columns sit at local x -312 (name), -103 (score), 103 (hu point) and 312 (result).
            CreateLable(players[player], row, -312f);
            CreateLable(GameEndData.lGameScore[player].ToString(), row, -103);
            CreateLable(GameEndData.lHuPoint[player].ToString(), row, 103);
            // The sign of the score picks the label: above 0 gives 胜, below 0 gives 负, and 0 gives
            // 平.
            if (GameEndData.lGameScore[player] > 0)
            {
                CreateLable("胜", row, 312);
            }
            else if (GameEndData.lGameScore[player] < 0)
            {
                CreateLable("负", row, 312);
            }
            else if (GameEndData.lGameScore[player] == 0)
            {
                CreateLable("平", row, 312);
            }
            y -= 50;
        }
        // A negative tax is shown as 0.
        mLabelTax.text = "本局服务费" +
                         ((GameEndData.lTax < 0
                             ? 0
                             : GameEndData.lTax)).ToString() + "金币";
    }

    /// <summary>
    /// Creates an empty row object under mTable at unit scale. MarkParentAsChanged lets NGUI
    /// widgets added to it pick up the new parent.
    /// </summary>
    private GameObject DrawRow(int index, float x = 0, float y = 0) {
        GameObject go = new GameObject("Row" + index);
        go.transform.parent = mTable.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(x,y);
        NGUITools.MarkParentAsChanged(go);
        return go;
    }

    /// <summary>
    /// Every label uses the shared font at size 32, depth 3, 160 by 42, with a fixed brown-toned
    /// colour. Only the text and local position change between labels.
    /// </summary>
    private UILabel CreateLable(string text, GameObject parent, float x=0,float y=0) {
        UILabel label = NGUITools.AddChild<UILabel>(parent);
        label.trueTypeFont = font;
        label.text = text;
        label.fontSize = 32;
        label.depth = 3;
        label.color = new Color(0.352f, 0.118f, 0);
        label.transform.localPosition = new Vector3(x, y);
        label.width = 160;
        label.height = 42;
        return label;
    }
}
