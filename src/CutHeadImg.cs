/*
 * Lets the user pick a square region of a loaded picture and sends it as the head image. OpenFile
 * copies the chosen file into persistent storage and loads it through a coroutine, which scales
 * the texture widget and calls InitMask to fit a square mask at its lower-left corner. OnGUI polls
 * the mouse: a press on the mask starts a move, clamped by MoveSprite, and a press on MaskTop
 * starts a square resize, with the mode flags kept from press until release. The OK button reads
 * the screen pixels under the mask, saves them as a JPG at the head path and sends those bytes on.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CutHeadImg : MonoBehaviour {

    public UITexture HeadTexture;
    public GameObject btn_Ok;
    public GameObject btn_Exit;
    public GameObject MaskSprite;
    public GameObject MaskTop;
    public GameObject MaskBottom;
    public GameObject MousePoint;
    public GameObject TempPoint;
    /// <summary>
    /// Drag modes chosen on press; they stay set across OnGUI calls until the button is released.
    /// </summary>
    bool IsTouchMove;
    bool IsTouchTop;
    bool IsTouchBot;
    bool IsTouch;
    /// <summary>
    /// Offset from the mask's world position to the grab point, so a moved mask keeps its place
    /// under the cursor instead of jumping its origin to it.
    /// </summary>
    float deltaX;
    float deltaY;

    /// <summary>
    /// Cursor position in MousePoint's local space and the mask size at the moment of the press; a
    /// resize measures the drag against these.
    /// </summary>
    float TouchLocalX;
    float TouchLocalY;

    int TouchWidth;
    int TouchHeight;

    float TouchTopX;
    float TouchTopY;

    static CutHeadImg _instance;
    string DataPath = string.Empty;
    public static CutHeadImg Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        // The first instance to wake is kept and later ones leave it unchanged; Instance is null
        // until an Awake has run.
        if (_instance == null) _instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // OpenFile builds its temp path from this, so it needs Start to have run first.
        DataPath = Application.persistentDataPath;
        if (btn_Exit != null)
        {
            UIEventListener.Get(btn_Exit).onClick =  CallBack_Exit;
        }
        if (btn_Ok != null)
        {
            UIEventListener.Get(btn_Ok).onClick = Callback_OK;
        }
	}
    void Update()
    {

    }
    /// <summary>
    /// Input is polled here: the press picks the mode, the held button drives it on each call, and
    /// the release clears every flag.
    /// </summary>
    void OnGUI()
    {
        if (Input.GetMouseButtonDown(0))
        {
            IsTouch = true;

            // MousePoint is placed at the cursor's world position so its localPosition gives the
            // cursor in local units, which the resize compares against TouchLocalX/Y.
            MousePoint.transform.position = new Vector3(UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x, UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).y, 0);
            TouchLocalX = MousePoint.transform.localPosition.x;
            TouchLocalY = MousePoint.transform.localPosition.y;
            TouchWidth = MaskSprite.GetComponent<UIWidget>().width;
            TouchHeight = MaskSprite.GetComponent<UIWidget>().height;

            TouchTopX = MousePoint.transform.localPosition.x + MaskSprite.GetComponent<UIWidget>().width;
            TouchTopY = MousePoint.transform.localPosition.y + MaskSprite.GetComponent<UIWidget>().height;

            // The hovered widget decides the mode; a press on anything else only sets IsTouch,
            // which tracks the cursor without changing the mask.
            if (UICamera.hoveredObject == MaskSprite)
            {
                IsTouchMove = true;
                deltaX = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x - MaskSprite.transform.position.x;
                deltaY = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).y - MaskSprite.transform.position.y;
            }
            else if (UICamera.hoveredObject == MaskTop)
            {
                IsTouchTop = true;
            }
            else if (UICamera.hoveredObject == MaskBottom)
            {
                IsTouchBot = true;
            }
           
        }
        if (IsTouch)
        {
            MousePoint.transform.position = new Vector3(UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x, UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).y, 0);
        }
        if (IsTouchMove)
        {

            MoveSprite(UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).x - deltaX, UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition).y - deltaY);
        }
        else if (IsTouchTop)
        {
            // Resize takes the larger of the two drag distances so the mask stays square. Example:
            // a press at (0,0) with the cursor now at (30,-10) gives MaxLength 30, added to both
            // sides.
            float xxx = MousePoint.transform.localPosition.x - TouchLocalX;
            float yyy = MousePoint.transform.localPosition.y - TouchLocalY;
            float MaxLength = (xxx > yyy ? xxx : yyy);

            float BtmX = -HeadTexture.GetComponent<UIWidget>().width / 2;
            float BtmY = -HeadTexture.GetComponent<UIWidget>().height / 2;
            float TopX = HeadTexture.GetComponent<UIWidget>().width / 2;
            float TopY = HeadTexture.GetComponent<UIWidget>().height / 2;
            // The grown square must keep its right edge within TopX and its top edge within TopY,
            // half the texture width and height; otherwise the side is clamped to the smaller room
            // left. Example: a 600x800 texture and a mask at (-300,-400) leave room of 600 and
            // 800, so the side stops at 600.
            if (TouchWidth + (int)MaxLength + MaskSprite.transform.localPosition.x <= TopX)
            {
                if (TouchHeight + (int)MaxLength + MaskSprite.transform.localPosition.y <= TopY)
                {
                    MaskSprite.GetComponent<UIWidget>().width = TouchWidth + (int)MaxLength;
                    MaskSprite.GetComponent<UIWidget>().height = TouchHeight + (int)MaxLength;
                }
                else
                {
                    float h1 = TopX - MaskSprite.transform.localPosition.x;
                    float h2 = TopY - MaskSprite.transform.localPosition.y;
                    float MinLength = h1 < h2 ? h1 : h2;
                    MaskSprite.GetComponent<UIWidget>().width = (int)MinLength;
                    MaskSprite.GetComponent<UIWidget>().height = (int)MinLength;
                }
            }
            else
            {
                float h1 = TopX - MaskSprite.transform.localPosition.x;
                float h2 = TopY - MaskSprite.transform.localPosition.y;
                float MinLength = h1 < h2 ? h1 : h2;
                MaskSprite.GetComponent<UIWidget>().width = (int)MinLength;
                MaskSprite.GetComponent<UIWidget>().height = (int)MinLength;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            IsTouchMove = false;
            IsTouchTop = false;
            IsTouchBot = false;
            IsTouch = false;
        }
    }
    public void OpenFile(string filename)
    {
        byte[] texBytes = File.ReadAllBytes(filename);

        //把该文件放在沙河目录下，以便加载
        File.WriteAllBytes(DataPath + "/temp.jpg", texBytes);

        //加载显示
        WWW www = new WWW("file://" + DataPath + "/temp.jpg");
        StartCoroutine(ShowLoaded(www));
    }
    /// <summary>
    /// Waits for the load, then sizes the widget to the picture's aspect: pictures within 800x800
    /// are scaled up so the longer side is 800, those within 1000x1000 keep their size, and larger
    /// ones are scaled down so the longer side is 1000. Example: 400x600 becomes 533x800 by integer
    /// division, and 2000x1500 becomes 1000x750.
    /// </summary>
    IEnumerator ShowLoaded(WWW www)
    {
        yield return www;
        HeadTexture.mainTexture = www.texture;


        int width = www.texture.width;
        int height = www.texture.height;

        if (width <= 800 && height <= 800)
        {
            if (height > width)
            {
                HeadTexture.height = 800;
                HeadTexture.width = width * 800 / height;
            }
            else
            {
                HeadTexture.width = 800;
                HeadTexture.height = height * 800 / width;
            }
        }
        else if (width <= 1000 && height <= 1000)
        {
            HeadTexture.width = width;
            HeadTexture.height = height;
        }
        else
        {
            if (height > width)
            {
                HeadTexture.height = 1000;
                HeadTexture.width = width * 1000 / height;
            }
            else
            {
                HeadTexture.width = 1000;
                HeadTexture.height = height * 1000 / width;
            }
        }

        InitMask();
    }
    void Callback_OK(GameObject go)
    {
        StartCoroutine(DoScreenShot());
    }
    void CallBack_Exit(GameObject go)
    {
        UIManage.Instance.HidePanel(gameObject);
    }
    /// <summary>
    /// Makes the mask a square as large as the texture's shorter side, with its local position at
    /// the texture's lower-left corner. Example: a 533x800 texture gives a 533 square at
    /// (-266,-400).
    /// </summary>
    void InitMask()
    {
        int width = ((HeadTexture.width > HeadTexture.height) ? HeadTexture.height : HeadTexture.width);
        MaskSprite.GetComponent<UIWidget>().width = width;
        MaskSprite.GetComponent<UIWidget>().height = width;
        float BtmX = -HeadTexture.GetComponent<UIWidget>().width / 2;
        float BtmY = -HeadTexture.GetComponent<UIWidget>().height / 2;
        MaskSprite.transform.localPosition = new Vector3(BtmX, BtmY, 0);
    }
    /// <summary>
    /// The screen positions of the mask's origin and of MaskTop serve as the corners of the capture
    /// rectangle, so MaskTop has to sit at the mask's opposite corner for the capture to match the
    /// mask.
    /// </summary>
    IEnumerator DoScreenShot()
    {
        float BtmX = -HeadTexture.GetComponent<UIWidget>().width / 2;
        float BtmY = -HeadTexture.GetComponent<UIWidget>().height / 2;
        float TopX = HeadTexture.GetComponent<UIWidget>().width / 2;
        float TopY = HeadTexture.GetComponent<UIWidget>().height / 2;

        float left = UICamera.currentCamera.WorldToScreenPoint(MaskSprite.transform.position).x;
        float Top = UICamera.currentCamera.WorldToScreenPoint(MaskSprite.transform.position).y;
        float width = UICamera.currentCamera.WorldToScreenPoint(MaskTop.transform.position).x - left;
        float height = UICamera.currentCamera.WorldToScreenPoint(MaskTop.transform.position).y - Top;

        // MaskTop is hidden before the frame ends, so it is not drawn into the pixels that are
        // read back.
        MaskTop.SetActive(false);
        
        Rect rect = new Rect(left, Top, width, height);
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // ReadPixels reads the rendered frame, so it waits until rendering for this frame has
        // finished.
        yield return new WaitForEndOfFrame();
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        // The JPG is written to the head path and read back from that file; those bytes are what
        // gets sent before the panel hides.
        byte[] bytes = screenShot.EncodeToJPG();
        string filename = MainManager.Instance.HeadPath;
        File.WriteAllBytes(filename, bytes);

        byte[] texture = File.ReadAllBytes(filename);

        MainManager.Instance.SendChangeHeadImage(texture);
        UIManage.Instance.HidePanel(gameObject);
    }
    /// <summary>
    /// Clamps each axis separately. A target inside the texture bounds is applied in world space;
    /// one below the lower bound snaps the local coordinate to BtmX or BtmY; one past the upper
    /// bound puts the far edge on TopX or TopY. Example: a 600-wide texture and a 200-wide mask
    /// allow -300 to 100, so a target of 150 becomes 100.
    /// </summary>
    void MoveSprite(float x, float y)
    {
        float BtmX = -HeadTexture.GetComponent<UIWidget>().width / 2;
        float BtmY = -HeadTexture.GetComponent<UIWidget>().height / 2;
        float TopX = HeadTexture.GetComponent<UIWidget>().width / 2;
        float TopY = HeadTexture.GetComponent<UIWidget>().height / 2;
        // TempPoint converts the world target into local coordinates for the bound checks.
        TempPoint.transform.position = new Vector3(x, y, 0);
        float TotX = TempPoint.transform.localPosition.x;
        float TotY = TempPoint.transform.localPosition.y;
        if (TotX >= BtmX && TotX + MaskSprite.GetComponent<UIWidget>().width <= TopX)
        {
            MaskSprite.transform.position = new Vector3(x, MaskSprite.transform.position.y, 0);
        }
        else if (TotX < BtmX)
        {
            MaskSprite.transform.localPosition = new Vector3(BtmX, MaskSprite.transform.localPosition.y, 0);
        }
        else
        {
            MaskSprite.transform.localPosition = new Vector3(TopX - MaskSprite.GetComponent<UIWidget>().width, MaskSprite.transform.localPosition.y, 0);
        }
        if (TotY >= BtmY && TotY + MaskSprite.GetComponent<UIWidget>().height <= TopY)
        {
            MaskSprite.transform.position = new Vector3(MaskSprite.transform.position.x, y, 0);
        }
        else if (TotY < BtmY)
        {
            MaskSprite.transform.localPosition = new Vector3(MaskSprite.transform.localPosition.x, BtmY, 0);
        }
        else
        {
            MaskSprite.transform.localPosition = new Vector3(MaskSprite.transform.localPosition.x, TopY - MaskSprite.GetComponent<UIWidget>().height, 0);
        }
    }
}
