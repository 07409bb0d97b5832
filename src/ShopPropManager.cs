/*
 * Fills the shop prop grid from UserData.PropList and does nothing when the list is absent. It
 * copies the prop array, creates one ShopPropItem for each of the first cnCnt - 3 entries, and
 * fills a new card through ShopPropItem.Instance only when the entry's kind is defaultPros.
 */
using UnityEngine;

public class ShopPropManager : MonoBehaviour {

    public GameObject grid;
	// Use this for initialization
	void Start () 
    {
        CMD_PROP_LIST List = DataManager.Instance.UserData.PropList;
        if (List == null)
        {
            return;
        }
        CMD_GP_PROP[] proplist = new CMD_GP_PROP[List.prop.Length];

        for (int i = 0; i < List.prop.Length; i++)
        {     
            proplist[i] = List.prop[i];      
        }

        // A cnCnt of 8 gives five cards. Entries whose kind is not defaultPros still get a card,
        // but it is left unfilled.
        for (int i = 0; i < List.cnCnt-3; i++)
        {

            GameObject obj = Resources.Load("Prefabs/UI/Pay/ShopPropItem") as GameObject;
            obj = NGUITools.AddChild(grid, obj);
            if (proplist[i].cbKind == (int)CoolCardProKind.defaultPros)
            {
                // This reaches the card just added, because that card set ShopPropItem.Instance in
                // its Awake.
                ShopPropItem.Instance.setInfo(proplist[i].wPropID, proplist[i].gold, proplist[i].nCharm);
            }
          
            grid.GetComponent<UIGrid>().repositionNow = true;
            grid.GetComponent<UIGrid>().Reposition();
        }
    }
	
	// Update is called once per frame
    void Update()
    { 
    }

}
