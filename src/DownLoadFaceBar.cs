/*
 * Animates a timed progress bar whose mode SetLoad picks. Mode 0 grows the bar slowly and stalls
 * short of full. Mode 1 runs it quickly to near full, then resets it, hides the panel and goes
 * idle. Mode 2 leaves it alone.
 */
using UnityEngine;

public class DownLoadFaceBar : MonoBehaviour {
    static DownLoadFaceBar _instance;
    public GameObject Bar;
    public GameObject Panel;
    public GameObject Lable;
    public static DownLoadFaceBar Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        if (_instance == null)
            _instance = this;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame

    float mFrameTime = 0;
    public int maxLength = 160;
    private int IsLoad = 2;
    public float deltaTime = 0.1f;
	/// <summary>
	/// Advances in fixed ticks of deltaTime and carries the remainder over; however many ticks have
	/// passed, one frame adds only one step.
	/// </summary>
	void Update () {

        mFrameTime += Time.deltaTime;
        int steps = (int)(mFrameTime / deltaTime);
        if (steps > 0)
        {
            mFrameTime -= steps * deltaTime;
            int length = Bar.GetComponent<UIWidget>().width;
            if (IsLoad == 0)
            {
                if (length < maxLength-10)
                {
                    Bar.GetComponent<UIWidget>().width = length + 5;
                }
                // The percentage is width over maxLength, so a bar stalled at 150 of 160 shows
                // 93%.
                Lable.GetComponent<UILabel>().text = (Bar.GetComponent<UIWidget>().width * 100 / this.maxLength).ToString() + "%";
            }
            else if (IsLoad == 1)
            {
                if (length < maxLength-20)
                {
                    Bar.GetComponent<UIWidget>().width = length + 20;
                }
                else
                {
                    Bar.GetComponent<UIWidget>().width = 0;
                    Panel.SetActive(false);
                    IsLoad = 2;

                }
                Lable.GetComponent<UILabel>().text = (Bar.GetComponent<UIWidget>().width * 100 / this.maxLength).ToString() + "%";
            }
        }
	}
    public void SetLoad(int load)
    {
        IsLoad = load;
        Panel.SetActive(true);
    }
}
