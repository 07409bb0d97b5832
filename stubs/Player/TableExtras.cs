// Stand-in for the at-the-table parts of the game scenes, which are not in the project: the chat button with
// its panel, a chat bubble on each seat's head, the voice button and the scrolling notice.
using System.Collections.Generic;
using UnityEngine;

public static class TableExtras
{
    /// <summary>Adds them under the scene's root; heads are the seats' heads, Player1..N (the relative chairs).</summary>
    public static void Build(GameObject game, GameObject[] heads)
    {
        GameObject panel = Scenes.Child(game, "GameChatPanel", null);
        Scenes.Add(panel, "GameChatPanelManager");
        Scenes.Add(Scenes.Child(game, "btnChat", null), "GameChatBtn", new Dictionary<string, object> { { "ChatPanel", panel } });
        for (int i = 0; i < heads.Length; i++)
        {
            GameObject bubble = Scenes.Child(heads[i], "ChatBubble", typeof(UI2DSprite));
            Scenes.Add(bubble, "ChatBubbleManager", new Dictionary<string, object> { { "m_Chair", i + 1 } });
        }
        Scenes.Add(Scenes.Child(game, "btnVoice", null), "VoiceInstence");
        // the horn's marquee (UIManage.ShowSysMsg), as in the hall
        Scenes.Add(Scenes.Child(game, "MsgPanel", null), "MsgPanelManager");
    }
}
