/*
 * Loads four NGUI text lists, once each, from the matching Global texts, checking on every frame
 * until each has been loaded. Each text is split on '#' into paragraphs, and an empty line follows
 * every paragraph, so "A#B" shows as A, blank, B, blank. The static Instance points to the first
 * AboutItem to wake, and later ones leave it alone.
 */
using UnityEngine;

public class AboutItem : MonoBehaviour
{
    public UITextList explain_textlist;
    public UITextList privacy_textlist;
    public UITextList agreement_textlist;
    public UITextList declaration_textlist;

    private static AboutItem _instance;

    /// <summary>
    /// Each field starts as the placeholder string. While a field still equals that value, its Init
    /// method rebuilds the list. Once a different Global text has been copied in, that load never
    /// runs again.
    /// </summary>
    private string explainText = "请稍等";
    private string privacyText = "请稍等";
    private string agreementText = "请稍等";
    private string declarationText = "请稍等";
    public static AboutItem Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;

        }
    }
    /// <summary>
    /// Each loader does work only while its text still equals the placeholder. After loading, each
    /// call is only a string comparison per frame.
    /// </summary>
    void Update()
    {
        InitExplane();
        InitPrivacy();
        InitAgreement();
        InitDeclaration();
    }

    void InitExplane()
    {
        if (explainText == "请稍等")
        {
            // The list is cleared first, so a load never appends to lines already shown.
            explain_textlist.Clear();
            explainText = Global.explainText;
            string[] strArr = explainText.Split(new char[] { '#' });
            for (int i = 0; i < strArr.Length; i++)
            {
                explain_textlist.Add(strArr[i]);
                explain_textlist.Add(string.Empty);
            }
        }
    }

    void InitPrivacy()
    {
        if (privacyText == "请稍等")
        {
            privacy_textlist.Clear();
            privacyText = Global.privacyText;
            string[] strArr = privacyText.Split(new char[] { '#' });
            for (int i = 0; i < strArr.Length; i++)
            {
                privacy_textlist.Add(strArr[i]);
                privacy_textlist.Add(string.Empty);
            }
        }
    }

    void InitAgreement()
    {
        if (agreementText == "请稍等")
        {
            agreement_textlist.Clear();
            agreementText = Global.agreementText;
            string[] strArr = agreementText.Split(new char[] { '#' });
            for (int i = 0; i < strArr.Length; i++)
            {
                agreement_textlist.Add(strArr[i]);
                agreement_textlist.Add(string.Empty);
            }
        }
    }

    void InitDeclaration()
    {
        if (declarationText == "请稍等")
        {
            declaration_textlist.Clear();
            declarationText = Global.declarationText;
            string[] strArr = declarationText.Split(new char[] { '#' });
            for (int i = 0; i < strArr.Length; i++)
            {
                declaration_textlist.Add(strArr[i]);
                declaration_textlist.Add(string.Empty);
            }
        }
    }
}
