/*
 * Rebuilds a vertical stack of card objects for one meld under this object and records its action
 * and value. The card count comes from the action bits. They are checked in a fixed order, so a
 * later matching flag overrides an earlier one: WIK_DUI with WIK_KAIFANG gives 5.
 */
using UnityEngine;

public class WareaCardGroupManager : MonoBehaviour
{

    public int wareaType;
    public int value;
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ResetWarea(int action, int value, int huaCardCount)
    {
        // This loop ends only if each destroy removes the child from this transform at once;
        // otherwise childCount never drops.
        while (transform.childCount > 0)
        {
            NGUITools.Destroy(transform.GetChild(0).gameObject);
        }
        Resources.UnloadUnusedAssets();
        AddWarea(action, value, huaCardCount);
    }

    public void AddWarea(int action, int value, int huaCardCount)
    {
        int count = 0;
        wareaType = action;
        this.value = value;
        if ((action & CmdHuapai.WIK_DUI) != 0)
        {
            count = 3;
        }
        if ((action & CmdHuapai.WIK_ZHAO) != 0)
        {
            count = 4;
        }
        if ((action & CmdHuapai.WIK_SICANG) != 0)
        {
            count = 4;
        }
        if ((action & CmdHuapai.WIK_KAIFANG) != 0)
        {
            count = 5;
        }
        if ((action & CmdHuapai.WIK_WUCANG) != 0)
        {
            count = 5;
        }        
        float posy = 0f;
        // Depth counts down from 3 + count as y rises by 30. Example: WIK_DUI with huaCardCount 1
        // gives count 3, so a hua card sits at y 0 depth 6, then plain cards at 30 depth 5 and 60
        // depth 4. With no matching flag count is 0, so only hua cards are drawn.
        int depth = 3 + count;
        for (int i = 1; i <= huaCardCount; i++)
        {
            GameObject _card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
            _card = NGUITools.AddChild(gameObject, _card);
            _card.transform.localPosition = new Vector3(0f, posy, 1);
            _card.gameObject.GetComponent<Card>().down.SetActive(false);
            int v = GameLogicHuapai.IsHuaCard(value) ? value : GameLogicHuapai.SwitchCard2HuaCard(value);
            _card.GetComponent<Card>().Value = v;
            _card.GetComponent<Card>().Depth = depth;
            _card.GetComponent<Card>().down.SetActive(false);
            depth--;
            posy += 30;
        }
        count -= huaCardCount;
        for (int i = 1; i <= count; i++)
        {
            GameObject _card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
            _card = NGUITools.AddChild(gameObject, _card);
            _card.transform.localPosition = new Vector3(0f, posy, 1);
            int v = GameLogicHuapai.IsHuaCard(value) ? GameLogicHuapai.SwitchHuaCard2Card(value) : value;
            _card.GetComponent<Card>().Value = v;
            _card.GetComponent<Card>().Depth = depth;
            _card.GetComponent<Card>().down.SetActive(false);
            depth--;
            posy += 30;
        }

    }

    void EventOnGameEnd(byte[] data)
    {
    }

}
