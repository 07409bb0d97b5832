/*
 * Shows one feedback history entry by writing its detail and time into labels.
 */
using UnityEngine;

public class FeedBackHisItem : MonoBehaviour
{
    public UILabel lb_Detail;
    public UILabel lb_Time;
    public UILabel lb_ID;

    public void SetItemInfo(string id, string detail, string time)
    {
        lb_Detail.text = detail;
        lb_Time.text = time;
    }
}
