/*
 * Animates a progress bar in fixed ticks of deltaTime seconds, driven by IsLoad. Mode 0 grows the
 * bar slowly until it is near maxLength. Mode 1 finishes it quickly, then resets the bar and hides
 * the panel. Mode 2, the initial value, leaves it idle. SetLoad switches the mode and shows the
 * panel; the label shows the width as a percent of maxLength.
 */
using UnityEngine;

public class UpLoadFaceBar : MonoBehaviour
{
    public static UpLoadFaceBar Instance
    {
        get
        {
            return _instance;
        }
    }
    private static UpLoadFaceBar _instance;


    public GameObject Bar;
    public GameObject Panel;
    public GameObject Lable;

    public int maxLength = 290;

    private float mFrameTime = 0f;
    private int IsLoad = 2;    //0为在增加，1为要结束

    public float deltaTime = 0.1f;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        mFrameTime += Time.deltaTime;
        // Counts whole ticks elapsed; e.g. with deltaTime 0.1 and 0.25 s accumulated, ReduceFrame
        // is 2 and 0.05 s carries over, but the bar still moves only one step per frame.
        int ReduceFrame = (int)(mFrameTime / deltaTime);
        if (ReduceFrame > 0)
        {
            mFrameTime -= ReduceFrame * deltaTime;

            int wd = Bar.GetComponent<UIWidget>().width;

            if (IsLoad == 0)
            {
                // Growth stops below maxLength - 10; with 290 and steps of 5 from 0, the width
                // halts at 280 and the label reads 96%.
                if (wd < maxLength - 10)
                {
                    Bar.GetComponent<UIWidget>().width = wd + 5;
                }

                Lable.GetComponent<UILabel>().text = (Bar.GetComponent<UIWidget>().width * 100 / maxLength).ToString() + "%";
            }
            else if (IsLoad == 1)
            {
                // Steps of 20 continue until within 20 of maxLength; then the width resets to 0,
                // the label reads 0% and the mode returns to idle.
                if (wd < maxLength - 20)
                {
                    Bar.GetComponent<UIWidget>().width = wd + 20;
                }
                else
                {
                    Bar.GetComponent<UIWidget>().width = 0;

                    Panel.SetActive(false);

                    IsLoad = 2;
                }

                Lable.GetComponent<UILabel>().text = (Bar.GetComponent<UIWidget>().width * 100 / maxLength).ToString() + "%";
            }
        }
	}

    public void SetLoad(int load)
    {
        IsLoad = load;

        Panel.SetActive(true);
    }
}
