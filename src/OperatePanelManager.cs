/*
 * Builds and drives the panel that offers operations on one card. Init reads the action mask and
 * calls DrawCards once for each set flag. DrawCards sets the notifyCard Up and Down sprites to the
 * card and adds one OperateGroup prefab under cardGroups, holding a stack of card objects. The
 * close button instead sends an operate message with code 0 and card 0, raises the operate-over
 * event, destroys the panel and unloads unused assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OperatePanelManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged, and nothing in this
    /// class clears it when the panel is destroyed.
    /// </summary>
    private static OperatePanelManager _instance;
    public static OperatePanelManager Instance
    {
        get { return OperatePanelManager._instance; }
    }

    public GameObject btnClose;

    public GameObject notifyCard;

    public GameObject cardGroups;

    // Use this for initialization
    void Awake()
    {
        if (_instance == null) {
            _instance = this;
        }      
    }

    // Use this for initialization
    void Start()
    {
        if (btnClose != null) {
            UIEventListener.Get(btnClose).onClick = OnBtnCloseClick;
        }   
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// huaCount is looked up once and applied to every group. Each flag is tested on its own, so a
    /// mask with WIK_DUI and WIK_ZHAO draws two groups under cardGroups: one of 2 cards and one of
    /// 3.
    /// </summary>
    public void Init(int resumeUser, int actionMask, int actionCard, Dictionary<int, int> huaCardsIndex)
    {
        int huaCount = 0;
        // The dictionary is keyed by card index, not card value, so the value is converted first.
        // A missing key or a non-positive count leaves huaCount at 0.
        int cardIndex = GameLogicHuapai.SwitchToCardIndex(actionCard);
        if (huaCardsIndex.ContainsKey(cardIndex) && huaCardsIndex[cardIndex] > 0)
        {
            huaCount = huaCardsIndex[cardIndex];
        }
        if ((actionMask & CmdHuapai.WIK_DUI) != 0)
        {
            DrawCards(CmdHuapai.WIK_DUI, actionCard, 2, huaCount);
        }
        if ((actionMask & CmdHuapai.WIK_ZHAO) != 0)
        {
            DrawCards(CmdHuapai.WIK_ZHAO, actionCard, 3, huaCount);
        }
        if ((actionMask & CmdHuapai.WIK_KAIFANG) != 0)
        {
            DrawCards(CmdHuapai.WIK_KAIFANG, actionCard, 4, huaCount);
        }
        if ((actionMask & CmdHuapai.WIK_WUCANG) != 0)
        {
            DrawCards(CmdHuapai.WIK_WUCANG, actionCard, 5, huaCount);
        }
    }   

    /// <summary>
    /// count is the total number of cards in the stack. The first huaCardCount of them are drawn in
    /// their hua form and the rest in the plain form.
    /// </summary>
    private void DrawCards(int opCode, int value, int count, int huaCardCount, int laiziCount=0, bool four2Five=false, int lzReplace=255)
    {
        string spriteNameValue = GameLogicHuapai.GetCardSpriteName(value);
        UIAtlas _atlas;
        switch (Global.playerCardPatternType)
        {
            case CardPatternType.Normal:
                _atlas = (UIAtlas)Resources.Load("Prefabs/Atlas/MELRATOR_N_Card", typeof(UIAtlas));
                break;
            case CardPatternType.Salix:
                _atlas = (UIAtlas)Resources.Load("Prefabs/Atlas/MELRATOR_S_Card", typeof(UIAtlas));
                break;
            default:
                _atlas = (UIAtlas)Resources.Load("Prefabs/Atlas/MELRATOR_N_Card", typeof(UIAtlas));
                break;
        }
        // notifyCard is shared, so each call overwrites it and the last group drawn decides what
        // it shows.
        notifyCard.transform.FindChild("Up").GetComponent<UISprite>().spriteName = spriteNameValue;
        notifyCard.transform.FindChild("Up").GetComponent<UISprite>().atlas = _atlas;
        notifyCard.transform.FindChild("Down").GetComponent<UISprite>().spriteName = spriteNameValue;
        notifyCard.transform.FindChild("Down").GetComponent<UISprite>().atlas = _atlas;

        GameObject operateGroup = Resources.Load("Prefabs/UI/Game/OperateGroup") as GameObject;
        operateGroup = NGUITools.AddChild(cardGroups, operateGroup);
        OperateGroupManager _OperateGroupManager = operateGroup.GetComponent<OperateGroupManager>();
        _OperateGroupManager.opCode = opCode;
        _OperateGroupManager.value = value;
        _OperateGroupManager.cangType = 1;
        // Only codes 1, 2, 4 and 32 change the Operate sprite; any other code keeps the prefab's
        // sprite.
        if (opCode == 1)
        {            
            operateGroup.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_dui";
        }
        if (opCode == 2)
        {           
            operateGroup.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_zao";
        }
        if (opCode == 4)
        {           
            operateGroup.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_fan";
        }
        if (opCode == 32)
        {           
            operateGroup.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().spriteName = "game_ta";
        }
        // Depth counts down from 5 + count as y rises by 30, and the Operate sprite sits one above
        // the first card. Example: count 3 with huaCardCount 1 gives Operate depth 9, a hua card
        // at y -90 depth 8, then plain cards at -60 depth 7 and -30 depth 6.
        int depth = 5 + count;
        operateGroup.transform.FindChild("Operate").gameObject.GetComponent<UISprite>().depth = depth + 1;
        float posy = -90;
        for (int i = 1; i <= huaCardCount; i++)
        {
            GameObject card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
            card = NGUITools.AddChild(operateGroup, card);
            int v = GameLogicHuapai.IsHuaCard(value) ? value : GameLogicHuapai.SwitchCard2HuaCard(value);
            card.transform.localScale = new Vector3(0.6f, 0.6f);
            card.GetComponent<Card>().Value = v;
            card.GetComponent<Card>().Depth = depth;
            card.GetComponent<Card>().down.gameObject.SetActive(false);
            card.transform.localPosition = new Vector2(0, posy);
            posy += 30;
            depth--;
        }
        // If huaCardCount exceeds count, the difference is negative and no plain cards are drawn.
        count -= huaCardCount;        
        for (int i = 1; i <= count; i++)
        {
            GameObject card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
            card = NGUITools.AddChild(operateGroup, card);
            if (GameLogicHuapai.IsHuaCard(value))
            {
                value = GameLogicHuapai.SwitchHuaCard2Card(value);
            }
            int v = GameLogicHuapai.IsHuaCard(value) ? GameLogicHuapai.SwitchHuaCard2Card(value) : value;
            card.transform.localScale = new Vector3(0.6f, 0.6f);
            card.GetComponent<Card>().Value = v;
            card.GetComponent<Card>().Depth = depth;
            card.GetComponent<Card>().down.gameObject.SetActive(false);
            card.transform.localPosition = new Vector2(0, posy);
            posy += 30;
            depth--;
        }
    }

    /// <summary>
    /// Only the listed game types send anything. For the others the click does nothing and the
    /// panel stays open.
    /// </summary>
    void OnBtnCloseClick(GameObject go)
    {
        switch (Global.currentGameType)
        {
            case GameType.NONE:
                break;
            case GameType.SDRSDZ:
            case GameType.MELRATOR5A:
            case GameType.MELRATOR3A:
                MELRATORLogic();
                break;
            case GameType.SDRSBG:                
                SBGLogic();
                break;
            case GameType.LordLand:
                break;
            case GameType.XueLiu:
                break;
            default:
                break;
        }
    }

   
    /// <summary>
    /// Sends a code-0, card-0 operate message and raises EventGameOperateOver with the same two
    /// values. Only then does it destroy the panel and free unused assets.
    /// </summary>
    void MELRATORLogic()
    {
        CmdHuapai.CMD_C_OperateCard data = new CmdHuapai.CMD_C_OperateCard();
        data.cbOperateCode = 0;
        data.cbOperateCard = 0;
        SocketManage.Instance.SendData(400, 3, data.ToArray());
        EventGameDispatcher.EventGameOperateOver(data.cbOperateCode, data.cbOperateCard);
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Same sequence as MELRATORLogic, but this message also carries a false bFourToFive, a
    /// cbLaiZiCount of 0 and a cbLZReplace of 255. The settlement panel's ShowHuCards treats 255 as
    /// an empty replacement slot.
    /// </summary>
    void SBGLogic()
    {
        CmdHuapaiSBG.CMD_C_OperateCard data = new CmdHuapaiSBG.CMD_C_OperateCard();
        data.cbOperateCode = 0;
        data.cbOperateCard = 0;
        data.bFourToFive = Convert.ToByte(false);
        data.cbLaiZiCount = 0;
        data.cbLZReplace = 255;
        SocketManage.Instance.SendData(400, 3, data.ToArray());
        EventGameDispatcher.EventGameOperateOver(data.cbOperateCode, data.cbOperateCard);
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    void OnBtnOKClick(GameObject go)
    {        
        NGUITools.Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
