// Stand-in for the table's prefabs (chat, gifts, horn, voice, bankruptcy): what their scripts read beyond the
// references Scenes.Wire fills, set as the prefabs have it (Prefabs.Fills).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>PropManager.PropEvent tells the gift buttons by their names, Prop1..Prop5; each has a collider.</summary>
    static void PropPanel(GameObject go)
    {
        PropManager panel = go.GetComponent<PropManager>();
        foreach (GameObject button in new[] { panel.btn_Prop1, panel.btn_Prop2, panel.btn_Prop3, panel.btn_Prop4, panel.btn_Prop5 })
        {
            button.name = button.name.Substring("btn_".Length);
            button.AddComponent<BoxCollider>();
        }
    }

    /// <summary>PropItem shows the one item setInfo switches on.</summary>
    static void FlyingProp(GameObject go)
    {
        PropItem item = go.GetComponent<PropItem>();
        foreach (GameObject sprite in new[] { item.ItemRose, item.ItemThumb, item.ItemShees, item.ItemBomb })
        {
            sprite.SetActive(false);
        }
    }

    /// <summary>The thumbs-up's glow starts hidden: PropItemAnim shows it and then lands the gift.</summary>
    static void PropAnim(GameObject go)
    {
        go.GetComponent<PropItemAnim>().bg.gameObject.SetActive(false);
    }

    /// <summary>The free-coin button starts enabled: BankRuptcy.FreeCoinEvent reads that from its sprite.</summary>
    static void BankruptcyPanel(GameObject go)
    {
        go.GetComponent<BankRuptcy>().btn_FreeCoin.GetComponent<UISprite>().spriteName = "com_btnbg_0";
    }
}
