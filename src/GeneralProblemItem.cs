/*
 * Fills a help-list row's number, title and content labels; if a label is unassigned, the
 * exception is logged and the labels after it stay unset.
 */
using UnityEngine;

public class GeneralProblemItem : MonoBehaviour
{
    public UILabel lb_Number;
    public UILabel lb_Title;
    public UILabel lb_Content;
    
    public void SetItemInfo(string number, string title, string content)
    {
        try
        {
            lb_Number.text = number;
            lb_Title.text = title;
            lb_Content.text = content ;
        }
        catch(System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
