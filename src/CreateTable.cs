/*
 * Binds two buttons: exit hides this panel through UIManage, and create passes the typed password
 * to SRRoomManager.CreateTable.
 */
using UnityEngine;

public class CreateTable : MonoBehaviour
{
    public GameObject btn_Create;
    public GameObject btn_Exit;
    public UIInput input_Password;
    int Rate = 10;
    // Use this for initialization
    void Start()
    {
        if (btn_Exit!=null)
        {
            UIEventListener.Get(btn_Exit).onClick=CallBack_Exit;
        }
        if (btn_Create!=null)
        {
            UIEventListener.Get(btn_Create).onClick=CallBack_Create;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    void CallBack_Exit(GameObject bt) { UIManage.Instance.HidePanel(gameObject); }
    void CallBack_Create( GameObject bt)
    {
        // The password goes over as typed, including an empty string when the field is blank.
        SRRoomManager.Instance.CreateTable( input_Password.value);
    }
}
