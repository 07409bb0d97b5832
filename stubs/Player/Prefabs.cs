// Stand-in for the prefabs, which are not in the project: Resources.Provider builds a prefab that a job loads
// from the script the code shows it carries (e.g. ShowAlert reads AlertController off "Prefabs/UI/AlertPrefab"),
// with its references wired as in a scene. Any other path stays a blank placeholder.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>Resource path to the scripts on the prefab's root.</summary>
    public static readonly Dictionary<string, string[]> Scripts = new Dictionary<string, string[]>
    {
        { "Prefabs/UI/AlertPrefab", new[] { "AlertController" } },
        { "Prefabs/UI/MessageBox", new[] { "UIMessagebox" } },
        { "Prefabs/UI/CommonTip", new[] { "CommonTipManager" } },
        { "Prefabs/UI/Common/Wait", new[] { "WaitManager" } },
        { "Prefabs/UI/Login/LoadResOutTime", new[] { "LoadResOutTime" } },
        { "Prefabs/UI/UpdateVer/UpdateVer1", new[] { "UpdateVersion1" } },
        { "Prefabs/UI/UpdateVer/UpdateVer2", new[] { "UpdateVersion1" } },
        { "Prefabs/UI/Login/PhoneRegPanel", new[] { "PhoneRegPanel" } },
        { "Prefabs/UI/Login/FindPassword", new[] { "FindPasswordManager" } },
        { "Prefabs/UI/Match/MatchListGroup", new[] { "MatchListGroupManger" } },
        { "Prefabs/UI/Match/MatchListItem", new[] { "MatchListItemManager" } },
        { "Prefabs/UI/Match/MatchCertPanel_D", new[] { "MatchDescribe_ds" } },
        { "Prefabs/UI/Match/MatchCertPanel", new[] { "MatchDescribe_js" } },
        { "Prefabs/UI/Match/MatchWaitPanel", new[] { "MatchWaitManager" } },
        { "Prefabs/UI/Main/MatchWaitPanel", new[] { "MatchWaitManager" } },
        { "Prefabs/UI/Match/MatchResurtScene", new[] { "MatchResurtScene" } },
        { "Prefabs/UI/Match/MatchResurtItem", new[] { "MatchResurtItem" } },
        { "Prefabs/UI/Match/MatchResultPanel", new[] { "MatchResurtPanel" } },
        { "Prefabs/UI/Match/MatchTop10Item", new[] { "MatchTop10Item" } },
        { "Prefabs/UI/Match/Ribbon_0", new[] { "RibbonManger" } },
        { "Prefabs/UI/Match/Ribbon_1", new[] { "RibbonManger" } },
        { "Prefabs/UI/SafeBox/SafeBox", new[] { "SafeBoxManager" } },
        { "Prefabs/UI/Pay/PayPanel", new[] { "PayManager", "CertainPayGoldToCoin" } },
        { "Prefabs/UI/Pay/PanelItem", new[] { "PayItemManager" } },
        { "Prefabs/UI/Pay/ChoosePayMethod", new[] { "ChoosePayMethod" } },
        { "Prefabs/UI/Pay/CardPay", new[] { "CardsPay" } },
        { "Prefabs/UI/Pay/PanelCoinItem", new[] { "CoinItem" } },
        { "Prefabs/UI/Pay/ShopPropItem", new[] { "ShopPropItem" } },
        { "Prefabs/UI/Pay/ShopBuyPropCount", new[] { "PropCount" } },
        { "Prefabs/UI/Pay/ShopVIPItem", new[] { "vipitem" } },
        { "Prefabs/UI/Exchange/ExchangePanel", new[] { "ExchangeManager", "Exchange" } },
        { "Prefabs/UI/Exchange/ExangeObjectManager", new[] { "ExchangeEntryItem" } },
        { "Prefabs/UI/Exchange/ExchangeRecordItem", new[] { "ExchangeRecordItem" } },
        { "Prefabs/UI/InvateReward/InvateReward", new[] { "Invatereward" } },
        { "Prefabs/UI/CommonProp/buyPropPrefabs", new[] { "GameBuyProp" } },
        { "Prefabs/UI/CommonProp/BuyPropCount", new[] { "SurePropCount" } },
        { "Prefabs/UI/GameChat/ChatItem", new[] { "ChatItemManager" } },
        { "Prefabs/UI/GameChat/GameBuglePropertyPanel", new[] { "GameBuglePropertyManager" } },
        { "Prefabs/UI/CommonProp/CommonPropPrefabs", new[] { "PropManager" } },
        { "Prefabs/UI/CommonProp/PropItem", new[] { "PropItem" } },
        { "Prefabs/UI/CommonProp/PropItemAnim", new[] { "PropItemAnim" } },
        { "Prefabs/UI/CommonProp/charm", new[] { "charmAnim" } },
        { "Prefabs/UI/Gotye/VoicePanel", new[] { "VoicePanelManager" } },
        { "Prefabs/UI/BankRuptcy", new[] { "BankRuptcy" } },
        { "Prefabs/UI/Game/ColliderCard", new[] { "ColliderCard" } },
        { "Prefabs/UI/Game/Card", new[] { "Card" } },
        { "Prefabs/UI/Game/SettlementPanel", new[] { "SettlementPanelManager" } },
        { "Prefabs/UI/Game/MultiGameSettlementPanel", new[] { "MultiGameSettlementPanelManager" } },
        { "Prefabs/UI/Game/CangPanel", new[] { "CangPanelManager" } },
        { "Prefabs/UI/Game/OperatePanel", new[] { "OperatePanelManager" } },
        { "Prefabs/UI/Game/OperateGroup", new[] { "OperateGroupManager" } },
        { "Prefabs/UI/Game/HuOperatePanel", new[] { "HuOperatePanelManager" } },
        { "Prefabs/UI/Game/MultiHuOperatePanel", new[] { "MultiHuOperatePanelManager" } },
        { "Prefabs/UI/Game/WareaCardGroup", new[] { "WareaCardGroupManager" } },
        { "Prefabs/Anims/MoneyNumberAnim", new[] { "MoneyNumberAnim" } },
        { "Prefabs/Anims/SelectedCard", new[] { "UISprite" } },
        { "Prefabs/UI/Main/GameGroup", new[] { "GameGroupManager" } },
        { "Prefabs/UI/Main/RoomGroup", new[] { "UIGrid", "RoomGroupManager" } },
        { "Prefabs/UI/Main/RoomItem", new[] { "RoomItemManager" } },
        { "Prefabs/UI/Main/TailorGroup", new[] { "TailorGroupManager" } },
        { "Prefabs/UI/Main/TailorRoomItem", new[] { "TailorRoomItemManager" } },
        { "Prefabs/UI/Main/SRRoom", new[] { "SRRoomManager" } },
        { "Prefabs/UI/Main/SRRoomItem", new[] { "SRRoomItem" } },
        { "Prefabs/UI/Main/srRoomItem", new[] { "SRRoomItem" } },
        { "Prefabs/UI/Main/CreateTable", new[] { "CreateTable" } },
        { "Prefabs/UI/Main/InputPassword", new[] { "InputPassWord" } },
        { "Prefabs/UI/Main/ChatRoom", new[] { "ChatRoomManager" } },
        { "Prefabs/UI/Match/MatchGroup", new[] { "MatchGroupManager" } },
    };

    /// <summary>Resource path to what a prefab holds beyond its scripts' references (tabs, captions).</summary>
    public static readonly Dictionary<string, Action<GameObject>> Fills = new Dictionary<string, Action<GameObject>>
    {
        { "Prefabs/UI/SafeBox/SafeBox", FillSafeBox },
        { "Prefabs/UI/Pay/PayPanel", FillPayPanel },
        { "Prefabs/UI/Pay/ChoosePayMethod", FillChoosePayMethod },
        { "Prefabs/UI/Exchange/ExchangePanel", FillExchangePanel },
        { "Prefabs/UI/InvateReward/InvateReward", FillInvateReward },
        { "Prefabs/UI/Match/MatchGroup", MatchPrefabs.MatchGroup },
        { "Prefabs/UI/CommonProp/CommonPropPrefabs", PropPanel },
        { "Prefabs/UI/CommonProp/PropItem", FlyingProp },
        { "Prefabs/UI/CommonProp/PropItemAnim", PropAnim },
        { "Prefabs/UI/BankRuptcy", BankruptcyPanel },
    };

    /// <summary>
    /// The type argument is not used: a GameObject comes back whatever type is asked for. Unity's
    /// Resources.Load with a type returns only an asset of that type.
    /// </summary>
    public static UnityEngine.Object Build(string path, Type type)
    {
        GameObject hall = BuildHall(path);
        if (hall != null)
        {
            return hall;
        }
        GameObject profile = BuildProfile(path);
        if (profile != null)
        {
            return profile;
        }
        string[] scripts;
        if (!Scripts.TryGetValue(path, out scripts))
        {
            return null;
        }
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        foreach (string script in scripts)
        {
            Scenes.Add(go, script);
        }
        Action<GameObject> fill;
        if (Fills.TryGetValue(path, out fill))
        {
            fill(go);
        }
        TableScenes.Dress(path, go);
        return go;
    }
}
