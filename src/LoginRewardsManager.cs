/*
 * Builds the sign-in reward panel. Start loads the tile prefab once per entry in
 * loginNewRewards.prop, adds it under grid, configures it through LoginRewardItem.Instance and
 * repositions the grid. Any exception is caught and logged, leaving the tiles built so far.
 */
using UnityEngine;
using System;

public class LoginRewardsManager : MonoBehaviour
{
    public GameObject grid;
    public GameObject btn_Exit;

    void Awake(){

    }

    // Use this for initialization
    void Start()
    {
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick = ExitEvent;
        }
        try
        {
            CMD_GP_NewSignStatus login = DataManager.Instance.UserData.loginNewRewards;
            Debug.Log("12=" + login.prop.Length);
            for (int i = 0; i < login.prop.Length; i++)
            {
                GameObject child = Resources.Load("Prefabs/UI/LoginRewards/newReward") as GameObject;
                child = NGUITools.AddChild(grid, child);
                // Instance is the tile just added, because its Awake ran when AddChild created it.
                // Index i matches the child position that getObject uses later.
                LoginRewardItem.Instance.setInfo(i);
                // The grid is repositioned on every pass, so the layout is current even if a later
                // tile throws.
                grid.GetComponent<UIGrid>().repositionNow = true;
                grid.GetComponent<UIGrid>().Reposition();
            }
        }
        catch (System.Exception e)
        {
            Log.Debug(e.Message);
        }

    }
    private void ExitEvent(GameObject btn)
    {
        UIManage.Instance.HidePanel(gameObject);
    }
}
