/*
 * Caches user avatars as JPEG files under the persistent data folder and keeps each user's face ID
 * in PlayerPrefs, keyed by the user ID as text. StartDownLoadFace either reports the cached file
 * at once or starts the DownloadFace coroutine. That coroutine fetches the image from the avatar
 * server, writes the file, stores the face ID and raises the same finish event. WaitLoad later
 * reads such a file into a texture on a UITexture. The first instance to wake becomes the
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.IO;
using GameNetWork.Socket;

public class DownLoadManager : MonoBehaviour {

    /// <summary>
    /// Set only when still null, so later copies never replace the first one.
    /// </summary>
    private static DownLoadManager _instance;
   
    byte[] DownLoadArray;

    public string headpath=string.Empty;
    int DownLoadCount;
    int maxLegth;
    bool isinit;
    bool IsDownLoad;
    uint CurrentUserID;
    SocketClient socket;
    private static List<uint> UseridList=new List<uint>();
    public static DownLoadManager Instance
    {
        get { return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }
    void Start()
    {
        // headpath stays empty until Start runs, so any path built from it before then begins with
        // "/head".
        headpath = Application.persistentDataPath;
    }

    /// <summary>
    /// 开始下载头像
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="faceid"></param>
    public void StartDownLoadFace(uint userid, int faceid)
    {
        // A cache hit needs both the stored face ID equal to faceid and the file on disk. For
        // example, user 42 with stored 3, faceid 3 and head42.jpg present skips the download.
        // PlayerPrefs.GetInt gives 0 for a missing key.
        if (PlayerPrefs.GetInt(userid.ToString()) == faceid && File.Exists(headpath+"/head"+userid+".jpg"))
        {
            Debug.Log("缓存为最新 无需下载");
            EventDispatcher.EventDownloadFinish(userid, headpath + "/head" + userid + ".jpg");
           
            return;
        }
        StartCoroutine(DownloadFace(userid, faceid));
        
    }

    /// <summary>
    /// WWW
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="faceid"></param>
    /// <returns></returns>
    IEnumerator DownloadFace(uint userid,int faceid)
    {
        // The URL uses only the user ID; faceid is not sent and is only stored after the download.
        WWW www = new WWW(Define.AVATAR_SERVER + userid + ".jpg");
        yield return www;
        // On error nothing is written, no face ID is stored and no finish event is raised.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("下载数据出错 " + www.error);
            yield break;
        }
        byte[] texBytes = www.bytes;
        // The bytes are written and the face ID stored only after a successful download.
        File.WriteAllBytes(headpath + "/head" + userid + ".jpg", texBytes);
        PlayerPrefs.SetInt(userid.ToString(), faceid);
        EventDispatcher.EventDownloadFinish(userid, headpath + "/head" + userid + ".jpg");
    }

    /// <summary>
    /// 修改为头像
    /// </summary>
    /// <param name="headpath"></param>
    /// <param name="headimg"></param>
    /// <returns></returns>
    public IEnumerator WaitLoad(string headpath, GameObject headimg)
    {
        // Waits one frame before reading the file.
        yield return null;
        byte[] texBytes = File.ReadAllBytes(headpath);
        // The 1x1 size is only a starting point; LoadImage resizes the texture to the decoded
        // image.
        Texture2D temp = new Texture2D(1, 1);
        temp.LoadImage(texBytes);

        if (temp == null || texBytes.Length == 0)
        {
            Debug.Log("下载数据出错");
        }
        else
        {
            headimg.GetComponent<UITexture>().mainTexture = temp;
        }
       
    }
}
