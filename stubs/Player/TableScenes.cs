// Stand-in for the scenes of the table games, which are not in the project: "Game" (三精/五精,
// GameMELRATORManager), "GameMulti" (耍刁子, GameMultiManager, 8 seats) and "GameSBG" (双别杆,
// GameSBGManager). Each root carries the manager with the references it reads, and the objects the
// managers find by name: PlayerGroup/Player1..N with their heads, CardGroup/CardGroup1..n (tagged
// GameCardGroup; 8, or for 耍刁子 as many as its deal can fill) and one seat timer per seat; the table's
// camera, which CameShake shakes; the 托管 panel (with its cancel button) and the discard button hidden.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TableScenes
{
    public static void Build(string level, string manager, int seats, Type timer, int groups = 8)
    {
        GameObject uiRoot = Scenes.Root("UI Root");
        GameObject camera = Scenes.Child(uiRoot, "Camera", typeof(Camera));
        Scenes.Add(camera, "CameShake", new Dictionary<string, object> { { "cam", camera.GetComponent<Camera>() } });
        GameObject game = Scenes.Root(level);
        GameObject playerGroup = Scenes.Child(game, "PlayerGroup", null);
        GameObject[] heads = new GameObject[seats];
        for (int i = 1; i <= seats; i++)
        {
            heads[i - 1] = Player(playerGroup, "Player" + i);
        }
        GameObject cardGroup = Scenes.Child(game, "CardGroup", null);
        for (int i = 1; i <= groups; i++)
        {
            Scenes.Child(cardGroup, "CardGroup" + i, null).tag = "GameCardGroup";
        }
        GameObject[] timers = new GameObject[seats];
        for (int i = 1; i <= seats; i++)
        {
            timers[i - 1] = Scenes.Child(game, "Timer" + i, timer);
        }
        Scenes.Add(game, manager, new Dictionary<string, object>
        {
            { "mUIRoot", uiRoot },
            { "mUIPlayerGroup", playerGroup },
            { "mUIPlayerHeads", heads },
            { "mUITimers", timers },
        });
        TableExtras.Build(game, heads);
        Transform tuoGuan = game.transform.Find("mUITuoGuanPanel");
        game.transform.Find("mUIBtnTuoGuanCancel").parent = tuoGuan;
        tuoGuan.gameObject.SetActive(false);
        game.transform.Find("mUIBtnOutCard").gameObject.SetActive(false);
        Scenes.Activate(uiRoot, game);
    }

    /// <summary>A seat: its head (name, coins, ready and banker marks, face, cang count) and its meld panel.</summary>
    static GameObject Player(GameObject group, string name)
    {
        GameObject player = Scenes.Child(group, name, null);
        GameObject head = Scenes.Child(player, "Head", null);
        foreach (string mark in new[] { "Ready", "VIP", "HuIcon" })
        {
            Scenes.Child(head, mark, null);
        }
        Scenes.Child(head, "BankUser", typeof(UISprite));
        Scenes.Child(head, "Name", typeof(UILabel));
        Scenes.Child(head, "Money", typeof(UILabel));
        Scenes.Child(Scenes.Child(head, "HeadImg", typeof(getPlayerByChair)), "Img", typeof(UITexture));
        GameObject cang = Scenes.Child(head, "CangNum", null);
        Scenes.Child(cang, "Label", typeof(UILabel));
        Scenes.Add(cang, "CangNum");
        Scenes.Child(player, "WareaCardPanel", typeof(UIGrid));
        Scenes.Child(player, "WareaCardGroup", null);
        Scenes.Child(player, "OperateEffect", typeof(OperateEffect));
        return head;
    }

    /// <summary>
    /// The children a table prefab's script finds by name: the settlement panel's score rows, an
    /// operate group's icon, the operate panel's card faces.
    /// </summary>
    public static void Dress(string path, GameObject go)
    {
        if (path == "Prefabs/UI/Game/OperateGroup")
        {
            Scenes.Child(go, "Operate", typeof(UISprite));
        }
        if (path == "Prefabs/UI/Game/OperatePanel")
        {
            GameObject card = go.transform.Find("notifyCard").gameObject;
            Scenes.Child(card, "Up", typeof(UISprite));
            Scenes.Child(card, "Down", typeof(UISprite));
        }
        if (path == "Prefabs/UI/Game/SettlementPanel")
        {
            for (int i = 0; i < 3; i++)
            {
                GameObject row = Scenes.Child(go, "Row" + i, null);
                foreach (string col in new[] { "ColName", "ColCoin", "ColPrestige", "ColInfo" })
                {
                    Scenes.Child(row, col, typeof(UILabel));
                }
            }
        }
    }
}
