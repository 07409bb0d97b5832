/*
 * Shows the user's five prop counts, taken from Global, as "x N" labels and logs the id and count
 * of each entry in the user's prop box. The add button destroys the current scene root, opens the
 * pay scene and then calls PayManager.btnEvent with the pay panel's btnProp.
 */
using UnityEngine;

public class MyTeQuanManager : MonoBehaviour
{
    public UILabel Prop1Count;
    public UILabel Prop2Count;
    public UILabel Prop3Count;
    public UILabel Prop4Count;
    public UILabel Prop5Count;

    public GameObject addProp;

    void Start()
    {
        if (addProp != null)
        {
            UIEventListener.Get(addProp).onClick = AddpropEvent;
        }

        Prop1Count.text = "x " + Global.RoseCount;
        Prop2Count.text = "x " + Global.ShooseCount;
        Prop3Count.text = "x " + Global.ThumbCount;
        Prop4Count.text = "x " + Global.BombCount;
        Prop5Count.text = "x " + Global.LaBaCount;

        // Needs DataManager.Start to have run and UserPropBox.prop to be non-null; otherwise this
        // loop throws NullReferenceException.
        for (int i = 0; i < DataManager.Instance.UserData.UserPropBox.prop.Length; i++)
        {
            Debug.Log("道具ID=" + DataManager.Instance.UserData.UserPropBox.prop[i].wPropID);
            Debug.Log("道具数量=" + DataManager.Instance.UserData.UserPropBox.prop[i].cbNum);
        }

    }

    void Update()
    {

    }

    void AddpropEvent(GameObject btn)
    {
        NGUITools.Destroy(GameObject.Find("SceneUIRoot(Clone)"));
        UIManage.Instance.ShowScene("Prefabs/UI/Pay/PayPanel");
        // The clicked button argument is overwritten, so btnEvent receives the pay panel's prop
        // button rather than addProp.
        btn = PayManager.Instance.btnProp;
        PayManager.Instance.btnEvent(btn);
    }
}
