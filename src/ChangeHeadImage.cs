/*
 * Changes the user's head image, either to a preset face chosen from twelve buttons that map to
 * six face ids, or to a photo from the Android camera or gallery. Start shows MHead when gender is
 * 0 and Whead otherwise, wires every assigned button and closes the socket. Picking a preset
 * reconnects to the login server, starts a wait, sends the face id and records it on
 * InfomationManager. Choose and Back swap between the preset sets and ChoosePanel. chanHeadImage
 * copies the downloaded image.jpg to the main head path, then sends its bytes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeHeadImage : MonoBehaviour {

    public GameObject Exit;      
    public GameObject Whead;
    public GameObject MHead;
    
    public GameObject whead1;
    public GameObject whead2;
    public GameObject whead3;
    public GameObject whead4;
    public GameObject whead5;
    public GameObject whead6;

    public GameObject mhead1;
    public GameObject mhead2;
    public GameObject mhead3;
    public GameObject mhead4;
    public GameObject mhead5;
    public GameObject mhead6;

    public GameObject btn_Choose;
    public GameObject btn_Back;
    public GameObject btn_Camera;
    public GameObject btn_Picture;

    public GameObject ChoosePanel;
    /// <summary>
    /// Set by the first instance to wake and not cleared in this class, so a later copy of the
    /// panel does not replace it.
    /// </summary>
    private static ChangeHeadImage _instance;

    private static Dictionary<string, int> ci;
    public static ChangeHeadImage Instance
    {
        get { return _instance; }
    }


    
    void Awake()
    {
        if (_instance == null)
            _instance = this;
      
    }
    
	// Use this for initialization
	void Start () 
    {
        // Only one of MHead and Whead is turned on; the other keeps whatever active state it has
        // in the scene.
        if (DataManager.Instance.UserData.gender == 0)
        {
            MHead.SetActive(true);
        } 
        else 
        {
            Whead.SetActive(true);
        }
        if (Exit != null) {UIEventListener.Get(Exit).onClick = CallBack_Exit;}
        if (whead1 != null) { UIEventListener.Get(whead1).onClick = CallBack_head; } ;
        if (whead2 != null) { UIEventListener.Get(whead2).onClick = CallBack_head; } ;
        if (whead3 != null) { UIEventListener.Get(whead3).onClick = CallBack_head; } ;
        if (whead4 != null) { UIEventListener.Get(whead4).onClick = CallBack_head; } ;
        if (whead5 != null) { UIEventListener.Get(whead5).onClick = CallBack_head; } ;
        if (whead6 != null) { UIEventListener.Get(whead6).onClick = CallBack_head; } ;
        if (mhead1 != null) { UIEventListener.Get(mhead1).onClick = CallBack_head; } ;
        if (mhead2 != null) { UIEventListener.Get(mhead2).onClick = CallBack_head; } ;
        if (mhead3 != null) { UIEventListener.Get(mhead3).onClick = CallBack_head; } ;
        if (mhead4 != null) { UIEventListener.Get(mhead4).onClick = CallBack_head; } ;
        if (mhead5 != null) { UIEventListener.Get(mhead5).onClick = CallBack_head; } ;
        if (mhead6 != null) { UIEventListener.Get(mhead6).onClick = CallBack_head; } ;
        if (btn_Choose != null) { UIEventListener.Get(btn_Choose).onClick = CallBack_Choose; } ;
        if (btn_Back != null) { UIEventListener.Get(btn_Back).onClick = CallBack_Back; } ;
        if (btn_Camera != null) { UIEventListener.Get(btn_Camera).onClick = CallBack_Camera; };
        if(btn_Picture != null) { UIEventListener.Get(btn_Picture).onClick = CallBack_Picture; };
        // The socket is closed while the panel is open; CallBack_head reopens the login connection
        // before it sends a change.
        SocketManage.Instance.CloseSoket(); 
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI () {
	}
	public void CallBack_head(GameObject bt){
		SocketManage.Instance.ConnectLoginServer();
		InfomationManager.Instance.StartWait();  		
		// The clicked object's name picks the face id, so the scene names must match these cases
		// exactly. Whead and mhead with the same digit send the same id; for example, mhead3 sends
		// 3 just like whead3. A name that matches no case still connects and starts the wait but
		// sends nothing.
		string _name = bt.name;
        switch (_name)
        {
            case "whead1":
                SendUtilsPlatform.SendChangeHeadImgCmd(1);
                InfomationManager.Instance.faceid=1; 
                break;
            case "whead2":
			    SendUtilsPlatform.SendChangeHeadImgCmd(2);
			    InfomationManager.Instance.faceid=2;  
			    break;
		    case "whead3":
			    SendUtilsPlatform.SendChangeHeadImgCmd(3);
			    InfomationManager.Instance.faceid=3;	
			    break;
		    case "whead4":
		    	SendUtilsPlatform.SendChangeHeadImgCmd(4);
		    	InfomationManager.Instance.faceid=4;	
		    	break;
		    case "whead5":
			    SendUtilsPlatform.SendChangeHeadImgCmd(5);
			    InfomationManager.Instance.faceid=5;		
			    break;
		    case "whead6":
			    SendUtilsPlatform.SendChangeHeadImgCmd(6);
			    InfomationManager.Instance.faceid=6;	
			    break;
		    case "mhead1":
			    SendUtilsPlatform.SendChangeHeadImgCmd(1);
			    InfomationManager.Instance.faceid=1;	
				break;
			case "mhead2":
			    SendUtilsPlatform.SendChangeHeadImgCmd(2);
			    InfomationManager.Instance.faceid=2;		
				break;
			case "mhead3":
			    SendUtilsPlatform.SendChangeHeadImgCmd(3);
			    InfomationManager.Instance.faceid=3;		
				break;
			case "mhead4":
			    SendUtilsPlatform.SendChangeHeadImgCmd(4);
			    InfomationManager.Instance.faceid=4;		
				break;
			case "mhead5":
			    SendUtilsPlatform.SendChangeHeadImgCmd(5);
			    InfomationManager.Instance.faceid=5;		
				break;
			case "mhead6":
			    SendUtilsPlatform.SendChangeHeadImgCmd(6);
			    InfomationManager.Instance.faceid=6;		
				break;
           
        }
	}
	public void CallBack_Exit(GameObject bt){
		UIManage.Instance.HidePanel(this.gameObject);
	}
	/// <summary>
	/// Hides both preset sets, shows ChoosePanel and swaps Choose for Back; CallBack_Back undoes
	/// this with the same gender rule as Start.
	/// </summary>
	public void CallBack_Choose(GameObject bt){
		MHead.SetActive(false);
		Whead.SetActive(false);

		ChoosePanel.SetActive(true);

		btn_Back.SetActive(true);
		btn_Choose.SetActive(false);
        
    }

    public void CallBack_Back(GameObject bt)
    {
        if (DataManager.Instance.UserData.gender == 0)
        {
            MHead.SetActive(true);
        }
        else
        {
            Whead.SetActive(true);
        }
        

        ChoosePanel.SetActive(false);

        btn_Back.SetActive(false);
        btn_Choose.SetActive(true);
    }

    public void CallBack_Camera(GameObject bt)
    {
        // Calls TakePhoto on the current Android activity with 0 here and 1 in CallBack_Picture;
        // the using blocks release the Java references after the call.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("TakePhoto", 0);

            }

        }
    }

    public void CallBack_Picture(GameObject bt)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("TakePhoto", 1);

            }

        }
    }
    public void chanHeadImage()
    {
        // Reads all of image.jpg from DownLoadManager's head path, writes the same bytes to
        // MainManager's head path, sends them, then hides the panel; a missing file throws before
        // anything is written.
        byte[] data = System.IO.File.ReadAllBytes(DownLoadManager.Instance.headpath + "/image.jpg");

        System.IO.File.WriteAllBytes(MainManager.Instance.HeadPath, data);
        MainManager.Instance.SendChangeHeadImage(data);
        
        UIManage.Instance.HidePanel(this.gameObject);
    }

}
