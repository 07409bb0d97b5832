/*
 * Lists the non-match rooms for the current game kinds, read from room.json in streaming assets.
 * On Android the file is fetched through HttpManage and Display runs as the HTTP finish handler.
 * On other platforms the file is read directly and Display runs at once. Display adds one
 * TailorRoomItem per matching room.
 */
using UnityEngine;
using LitJson;
using sysUtility;

public class TailorGroupManager : MonoBehaviour
{
    public GameObject grid;

    #region 单例
    static TailorGroupManager _instance = null;
    public static TailorGroupManager Instance { get { return _instance; } }

    void Awake()
    {
        if (_instance == null)
            _instance = this;
    }
    #endregion
    void Start()
    {
        string strData;
        if (Application.platform == RuntimePlatform.Android)
        {
            string url = Application.streamingAssetsPath + "/config/room.json";
            EventDispatcher.addHttpFinishEventHandler(Display);
            HttpManage.Instance.Get(url, null);
        }
        else
        {
            strData = FileHelper.Instance.ReadStreamingFile("config/room.json");
            Display(strData);
        }
    }

    void Display(string json)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, Display unregisters itself so later HTTP replies do not build the list
            // again.
            EventDispatcher.removeHttpFinishEventHandler(Display);
        }

        RoomVO[] rooms = JsonMapper.ToObject<RoomVO[]>(json);
        // Rows follow the order of Global.currentGameKindIDs, then the file order. A kind listed
        // twice yields its rooms twice. Each row gets serverType 2 and the kind it was listed
        // under.
        foreach (int kindid in Global.currentGameKindIDs)
        {
            foreach (RoomVO vo in rooms)
            {
                if (vo.kindID == kindid && !vo.match)
                {
                    GameObject rfab = Resources.Load("Prefabs/UI/Main/TailorRoomItem") as GameObject;
                    rfab = NGUITools.AddChild(grid, rfab);
                    TailorRoomItemManager item = rfab.GetComponent<TailorRoomItemManager>();
                    item.vo = vo;
                    item.serverType = 2;
                    item.SetKindID(kindid);
                }
            }
        }
        grid.GetComponent<UIGrid>().repositionNow = true;
        grid.GetComponent<UIGrid>().Reposition();
    }
}
