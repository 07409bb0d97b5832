/*
 * Sits on a seat's head image. A click looks up the player on ChairID in gameData.playersByChairID
 * and records PlayLocationIndex in Global.PlayerTag. It then opens the prop panel filled with that
 * player through PropManager.setInfo. The instance that woke last becomes the singleton.
 */
using UnityEngine;
using GameNetWork;
using LitJson;
using GameNetWork.Socket;

public class getPlayerByChair : MonoBehaviour {
    public GameObject btnHeadImage;
    public int ChairID = 0;
    public int PlayLocationIndex;
    private GameData gameData;
    private static getPlayerByChair _instance;
    public static getPlayerByChair Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }
	void Start () {
        if (btnHeadImage != null) UIEventListener.Get(btnHeadImage).onClick = HeadImageEvent;
        gameData = DataManager.Instance.GameData;
	}

    void Update()
    {
        
    }

    /// <summary>
    /// 查看其他玩家的道具信息
    /// </summary>
    /// <param name="btn"></param>
    void HeadImageEvent(GameObject btn)
    {
        // While a panel named "PropItem(Clone)" exists, clicks are ignored, so only one panel
        // opens at a time.
        if (GameObject.Find("PropItem(Clone)") != null) return;
            // PlayerTag is set even when no player sits on that chair.
            Global.PlayerTag = PlayLocationIndex;
            if(gameData.playersByChairID.ContainsKey(ChairID))
            {
                GamePlayer TempPlayer = gameData.playersByChairID[ChairID];
                if (TempPlayer != null)
                {
                    LoadPrefabs(TempPlayer);
                }
            }
            
        
        
    }

    /// <summary>
    /// 显示对方的道具界面
    /// </summary>
    /// <param name="player"></param>
    void LoadPrefabs(GamePlayer player)
    {
        // setInfo goes to PropManager.Instance, which must already be set when ShowPanel returns.
        UIManage.Instance.ShowPanel("Prefabs/UI/CommonProp/CommonPropPrefabs");
        PropManager.Instance.setInfo(player);
    }

}
