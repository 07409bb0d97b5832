/*
 * Hosts the match group's search button, which opens the match result scene from its prefab path.
 */
using UnityEngine;

public class MatchGroupManager : MonoBehaviour
{
    public GameObject btn_Search;

    public static MatchGroupManager _instance;
    public static MatchGroupManager Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // Each new instance overwrites Instance, so the most recently woken one wins.
        _instance = this;
    }
    // Use this for initialization
    void Start()
    {
        if (btn_Search != null)
        {
            UIEventListener.Get(btn_Search).onClick = CallBack;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    void CallBack(GameObject go)
    {
        UIManage.Instance.ShowScene("Prefabs/UI/Match/MatchResurtScene");
    }
}
