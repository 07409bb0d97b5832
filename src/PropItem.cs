/*
 * Flies a prop icon to Global.TargetPosition and then hands over to the effect stage. setInfo
 * activates one of four icons and stores the frame count and sprite prefix for the next step.
 * Update moves the active icon: the rose follows an arc, while the others move straight while
 * spinning. AnimationEnd destroys this object and spawns a PropItemAnim at the target with the
 * stored prefix and frame count.
 */
using UnityEngine;
using LitJson;

public class PropItem : MonoBehaviour
{
    private static PropItem _instance;

    public static PropItem Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // Keeps the first instance; later ones do not replace it.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public GameObject ItemRose;
    public GameObject ItemThumb;
    public GameObject ItemShees;
    public GameObject ItemBomb;

    int frame;
    /// <summary>
    /// This field hides the inherited Object.name, so reads inside this class get the stored sprite
    /// prefix, not the GameObject's name.
    /// </summary>
    string name;
    /// <summary>
    /// Units per second for the straight moves; SerializeField lets the inspector override it.
    /// </summary>
    [SerializeField]float speed = 3.6f;

    bool isRose;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (isRose)
        {
            // Rotates the rose about a point 2 units below the midpoint, covering 6% of the
            // remaining angle each frame. The rose never checks for arrival; the 1.7 s Invoke in
            // setInfo ends it.
            Vector3 center = (ItemRose.transform.position + Global.TargetPosition) * 0.5F;

            center -= new Vector3(0, 2, 0);

            Vector3 riseRelCenter = ItemRose.transform.position - center;
            Vector3 setRelCenter = Global.TargetPosition - center;
            ItemRose.transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, 0.06F);
            ItemRose.transform.position += center;
        }
        else if (ItemThumb.activeSelf)
        {
            ItemThumb.transform.position = Vector3.MoveTowards(ItemThumb.transform.position, Global.TargetPosition, Time.deltaTime * speed);
            ItemThumb.transform.Rotate(0, 0, 250 * Time.deltaTime, Space.Self);
            // Exact equality works because MoveTowards returns the target itself once it is within
            // one step.
            if (ItemThumb.gameObject.transform.position == Global.TargetPosition)
            {
                AnimationEnd();
            }
        }
        else if (ItemShees.activeSelf)
        {
            ItemShees.transform.position = Vector3.MoveTowards(ItemShees.transform.position, Global.TargetPosition, Time.deltaTime * speed);
            ItemShees.transform.Rotate(0, 0, 250 * Time.deltaTime, Space.Self);
            if (ItemShees.gameObject.transform.position == Global.TargetPosition)
            {
                AnimationEnd();
            }
        }
        else if (ItemBomb.activeSelf)
        {
            ItemBomb.transform.position = Vector3.MoveTowards(ItemBomb.transform.position, Global.TargetPosition, Time.deltaTime * speed);
            ItemBomb.transform.Rotate(0, 0, 250 * Time.deltaTime, Space.Self);
            if (ItemBomb.gameObject.transform.position == Global.TargetPosition)
            {
                AnimationEnd();
            }
        }

    }

    public void setInfo(int type)
    {
        // The move sound plays for any type, including ones that activate no icon.
        DataManager.Instance.PlayPropMoveSound();
        if (type == 1001)
        {
            ItemRose.SetActive(true);
            ItemRose.GetComponent<UISprite>().spriteName = "newRewardRose";
            frame = 7;
            name = "flower0";
            isRose = true;
            Invoke("AnimationEnd", 1.7f);
        }
        else if (type == 1002)
        {
            ItemThumb.SetActive(true);
            ItemThumb.GetComponent<UISprite>().spriteName = "newRewardThumb";
            frame = 6;
            name = "sunshine";
        }
        else if (type == 1003)
        {
            ItemShees.SetActive(true);
            ItemShees.GetComponent<UISprite>().spriteName = "newRewardShoose";
            frame = 6;
            name = "shoesAnim";
        }
        else if (type == 1004)
        {
            ItemBomb.SetActive(true);
            ItemBomb.GetComponent<UISprite>().spriteName = "newRewardBomb";
            frame = 5;
            name = "missle_bomb";
        }
    }

    void AnimationEnd()
    {
        NGUITools.Destroy(this.gameObject);

        GameObject prefab = Resources.Load("Prefabs/UI/CommonProp/PropItemAnim") as GameObject;
        // Parents the effect under the object named "UI Root" and places it at the target.
        prefab = NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
        prefab.transform.position = Global.TargetPosition;

        prefab.GetComponent<PropItemAnim>().setInfo(name, frame);

    }
}
