/*
 * Speech bubble for one seat at the table. It hears every user chat event but shows only those
 * from the player whose seat, relative to the local player, equals m_Chair, and it hides itself
 * three seconds later. A message like {n}, where n is a valid quick-chat index, is shown as that
 * preset text and plays a voice clip chosen by the sender's gender.
 */
using UnityEngine;
using System.Text.RegularExpressions;
public class ChatBubbleManager : MonoBehaviour
{
    [SerializeField]
    private int m_Chair;
    [SerializeField]
    private UILabel m_Label;
    // Use this for initialization
    void Start()
    {
        // The handler is registered on a static dispatcher before the object is hidden, so the
        // bubble still gets chats while inactive; OnDestroy unregisters it.
        EventDispatcher.addUserChatEventHandler(OnGameUserChat);
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        EventDispatcher.removeUserChatEventHandler(OnGameUserChat);
    }

    void OnGameUserChat(CMD_GR_UserChat chat)
    {
        var playerInfo = DataManager.Instance.GameData.playersByUserID[chat.dwSendUserID];
        var myChairID = DataManager.Instance.GameData.meChairID;
        // Turns the sender's absolute chair into a seat relative to the local player, which is the
        // value compared with m_Chair.
        int posChirID = GameLogicHuapai.GetCurrentGameLogic().GetPlayerChair(myChairID, playerInfo.wChairID);
        if (posChirID != m_Chair) return;
        this.gameObject.SetActive(true);
        string chatStr = Utility.GetPlatfromEncodingString(chat.szChatMessage);
        if (Regex.IsMatch(chatStr, @"\{[0-9]\}"))
        {
            // Uses the first digit in the message. For example, "{3}" gives 3, shows easychat[3]
            // and plays "Chat/m3" when cbGender is 0, or "Chat/f3" otherwise.
            Regex r = new Regex("[0-9]");
            Match match = r.Match(chatStr);
            if (match.Success)
            {
                if (int.Parse(match.Value) < GameChatPanelManager.easychat.Length)
                {
                    m_Label.text = GameChatPanelManager.easychat[int.Parse(match.Value)];
                    string sex = playerInfo.cbGender == 0 ? "m" : "f";
                    string sound = "Chat/"+sex+int.Parse(match.Value);
                    SoundManager.Instance.PlayEfSound(sound);
                }
                else
                {
                    m_Label.text = chatStr;
                }
            }
            else
            {
                m_Label.text = chatStr;
            }
        }
        else
        {
            m_Label.text = chatStr;
        }
        // Width grows with the text length: 5 characters give 5*30+100 = 250.
        GetComponent<UI2DSprite>().width = m_Label.text.Length * 30 + 100;
        Invoke("Hide", 3.0f);
    }

    void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
