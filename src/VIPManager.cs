/*
 * Builds three VIP shop rows from the user's prop list. It takes entries 5 to 7 and passes the
 * kind-0 entries to vipitem for setup.
 */
using UnityEngine;

public class VIPManager : MonoBehaviour {

    public GameObject grid;

	// Use this for initialization
	void Start () {
        CMD_PROP_LIST prop = DataManager.Instance.UserData.PropList;
        if (prop == null) return;

        CMD_GP_PROP[] prop_item = new CMD_GP_PROP[8];

        // Copies the list into a fixed 8-slot array, indexed like the source.
        for (int i = 0; i < prop.prop.Length;i++ )
        {
            prop_item[i] = prop.prop[i];
        }
         Debug.Log("cnt="+prop.cnCnt);
        for (int i = 5; i < 8; i++)
        {
            GameObject go;
            go = Resources.Load("Prefabs/UI/Pay/ShopVIPItem") as GameObject;
            go = NGUITools.AddChild(grid, go);

            if (prop_item[i].cbKind == 0)
            {
                // vipitem sets its Instance in Awake, so right after AddChild of an active prefab
                // it refers to the row just created.
                vipitem.Instance.setInfo(prop_item[i].wPropID, prop_item[i].nIngot);
            }

            grid.GetComponent<UIGrid>().repositionNow = true;
            grid.GetComponent<UIGrid>().Reposition();
            
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
