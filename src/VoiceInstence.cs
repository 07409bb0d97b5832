/*
 * A Unity component for the voice button. A click opens the voice panel, and the stored
 * voice_contral preference decides whether the player joins the chat room and receives audio.
 * ContralSprite is shown while voice is off. ListenerChat reads IsReceive before downloading
 * incoming audio.
 */
using UnityEngine;

public class VoiceInstence : MonoBehaviour
{
    public GameObject ContralSprite;
    private static VoiceInstence _instance;//单例
    public bool IsReceive = true;

    public static int VoiceConral
    {
        get
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so voice counts as on until a
            // non-zero value is saved.
            return PlayerPrefs.GetInt("voice_contral");
        }
    }
    public static VoiceInstence Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        if (this.gameObject!=null)
        {
            UIEventListener.Get(this.gameObject).onClick = this.CallBack;
        }
        // The room is entered when voice is enabled at start. Enabling it later through
        // VoiceContraler sets IsReceive and enters the room.
        if (VoiceConral==0)
        {
            GotyeManager.Instance.EnterRoom();
            ContralSprite.SetActive(false);
        }
        else
        {
            ContralSprite.SetActive(true);
        }
    }
   
    void Update()
    {
    }

    void CallBack(GameObject go)
    {
        UIManage.Instance.ShowPanel("Prefabs/UI/Gotye/VoicePanel");
    }

    public void VoiceContraler(int contral)
    {
        // Branches on the saved preference, not on contral, so the new value must be saved before
        // this is called. IsReceive follows the preference and gates downloads in ListenerChat.
        if (VoiceConral == 0)
        {
            GotyeManager.Instance.EnterRoom();
            ContralSprite.SetActive(false);
            IsReceive = true;
        }
        else
        {
            ContralSprite.SetActive(true);
            IsReceive = false;
        }
    }


}
