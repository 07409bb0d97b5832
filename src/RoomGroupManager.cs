/*
 * Builds the room list from config/room.json. On Android it fetches the file through HttpManage
 * and waits for the HTTP-finished event; elsewhere it reads the file directly. Both paths end in
 * Display, which adds one RoomItem child per room matching the current kind IDs, then an extra
 * item per tailored room, and repositions the grid.
 */
using System;
using UnityEngine;
using LitJson;
using sysUtility;

public class RoomGroupManager : MonoBehaviour {

	public static RoomGroupManager _instance;
	public static RoomGroupManager Instance
	{
		get { return _instance; }
	}
    void Awake()
    {
        // Awake always overwrites, so the last instance to wake is the one exposed.
        _instance = this;
    }

    void Start()
    {

        string url;


        if (Application.platform == RuntimePlatform.Android)
        {
            
            url = Application.streamingAssetsPath + "/config/room.json";
               EventDispatcher.addHttpFinishEventHandler(Display);
               HttpManage.Instance.Get(url, null);
            
        }else
        {
            string jsontemp = FileHelper.Instance.ReadStreamingFile("config/room.json");
            Display(jsontemp);
        
        
        }
        
    }

    void Display(string json)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The handler is removed on its first call, so later HTTP replies on the shared event
            // do not rebuild the list. It is removed only on Android, the one platform where it
            // was added.
            EventDispatcher.removeHttpFinishEventHandler(Display);
        }

        RoomVO[] roomArray = JsonMapper.ToObject<RoomVO[]>(json);

        // Items follow the order of Global.currentGameKindIDs, not the file order. A kind ID
        // listed twice adds its rooms twice.
        foreach (int kindID in Global.currentGameKindIDs)
        {
            foreach (RoomVO vo in roomArray)
            {
                if (vo.kindID == kindID)
                {
                    if (Convert.ToInt32(Global.VersionContral) < Global.ServerContral)
                    {
                        //企划取消维护
                    }
                    GameObject roomItemObj = Resources.Load("Prefabs/UI/Main/RoomItem") as GameObject;

                    roomItemObj = NGUITools.AddChild(this.gameObject, roomItemObj);
                    RoomItemManager itemManager = roomItemObj.GetComponent<RoomItemManager>();
                    itemManager.vo = vo;
                    itemManager.tailor = vo.tailor;
                    itemManager.match = vo.match;
                    // Match rooms get serverType 4 and all others get 2.
                    if (vo.match)
                    {
                        itemManager.serverType = 4;
                    }
                    else
                    {
                        itemManager.serverType = 2;
                    }
                }
            }
        }

        foreach (RoomVO vo in roomArray)
        {
            // Each tailored room gets a second item, whatever its kind ID, with tailor off and
            // match on. Its serverType stays at the prefab's value.
            if (vo.tailor)
            {
                GameObject roomItemObj = Resources.Load("Prefabs/UI/Main/RoomItem") as GameObject;

                roomItemObj = NGUITools.AddChild(this.gameObject, roomItemObj);

                RoomItemManager itemManager = roomItemObj.GetComponent<RoomItemManager>();
                itemManager.vo = vo;
                itemManager.tailor = false;
                itemManager.match = true;
            }
        }
        
        
        
        //重新排序列表
        this.gameObject.GetComponent<UIGrid>().repositionNow = true;
        // Runs after every item is added, so the grid lays out the full list at once.
        this.gameObject.GetComponent<UIGrid>().Reposition();
        
    }

	// Update is called once per frame
	void Update () {
	
	}
}
