/*
 * Plays the effect that follows a flown prop, then spawns the charm animation. setInfo supplies a
 * sprite prefix and frame count and maps the prefix to a prop ID. For "sunshine" Update spins the
 * sprite and shows a background for one second. Other prefixes step through the frames named
 * prefix plus index, one every 0.2 s, and "missle_bomb" also shakes the camera. HideObject spawns
 * the charm prefab at the target with the prop ID and destroys this object.
 */
using UnityEngine;

public class PropItemAnim : MonoBehaviour
{
    private static PropItemAnim _instance;

    public static PropItemAnim Instance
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

    public UISprite sprite;

    public UISprite bg;

    int frame;
    string prefix;
    int startFrame;
    int mCurFrame;
    float mFrameTime;
    /// <summary>
    /// Seconds each frame stays on screen.
    /// </summary>
    float deltaTime = 0.2f;

    bool isAnim;

    int PropID;
    // Use this for initialization
    void Start()
    {
        sprite.spriteName = string.Empty;
        startFrame = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAnim)
        {
            return;
        }

        if (prefix == "sunshine")
        {
            sprite.spriteName = "sunshine";
            sprite.transform.Rotate(0, 0, 250 * Time.deltaTime, Space.Self);

            if (!bg.gameObject.activeSelf)
            {
                bg.gameObject.SetActive(true);
                bg.spriteName = "sunshine1";
                Invoke("HideObject", 1.0f);
            }

        }
        else
        {
            if (prefix == "missle_bomb")
            {
                // Called every frame of the bomb effect; it only sets CameShake's flag, so it does
                // not restart a shake that is already running.
                CameShake.Instance.shakeCamera();
            }

            mFrameTime += Time.deltaTime;
            // At most one frame advances per Update, and whole elapsed steps are subtracted. For
            // example, mFrameTime at 0.45 gives 2 steps: one frame advances and 0.05 s carries
            // over.
            int tempTimes = (int)(mFrameTime / deltaTime);
            if (tempTimes > 0)
            {
                // mCurFrame starts at 0, so a bomb with 5 frames shows missle_bomb0 to
                // missle_bomb4, and HideObject runs on the tick that reaches 5.
                if (mCurFrame >= frame)
                {
                    HideObject();
                }

                sprite.spriteName = prefix + mCurFrame.ToString();
                mFrameTime -= (tempTimes * deltaTime);
                mCurFrame++;
            }
        }
    }

    public void setInfo(string prefixname, int frameCount)
    {
        prefix = prefixname;
        frame = frameCount;
        isAnim = true;

        // An unknown prefix leaves PropID at 0 for the charm animation.
        switch (prefixname)
        {
            case "flower0":
                PropID = 1001;
                break;
            case "sunshine":
                PropID = 1002;
                break;
            case "shoesAnim":
                PropID = 1003;
                break;
            case "missle_bomb":
                PropID = 1004;
                break;
        }
    }

    void HideObject()
    {
        GameObject prefab = Resources.Load("Prefabs/UI/CommonProp/charm") as GameObject;
        prefab = NGUITools.AddChild(GameObject.Find("UI Root"), prefab);
        prefab.GetComponent<charmAnim>().SetInfo(PropID);
        prefab.transform.position = Global.TargetPosition;

        NGUITools.Destroy(this.gameObject);
    }
}
