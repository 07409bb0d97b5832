using UnityEngine;

public class GameChatBtn : MonoBehaviour {
    //固定聊天框按钮
    [SerializeField]
    private GameObject ChatPanel;
    void Start () {

        // Each click toggles the chat panel's active state.
        UIEventListener.Get(this.gameObject).onClick = (go) =>
        {
            ChatPanel.SetActive(!ChatPanel.activeSelf);
        };
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
