/*
 * Drives an About screen with four tab buttons, each opening its own text panel. Start wires each
 * assigned button to a callback. Every callback first gives all btnGroup buttons the unselected
 * sprite and hides every panelGroup panel. It then clears the five version labels, gives the
 * clicked button the selected sprite and shows its panel. AboutHttp fills those same labels with
 * version details from Global.strVersion.
 */
using LitJson;
using UnityEngine;

public class AboutManager : MonoBehaviour
{
    public GameObject[] btnGroup;
    public GameObject explain;
    public GameObject privacy;
    public GameObject agreement;
    public GameObject declaration;

    public UILabel abouttitle;
    public UILabel aboutcontent;
    public UILabel OutContent;
    public UILabel InnerVersion;
    public UILabel OutVersion;

    public GameObject[] panelGroup;
    public GameObject explainPanel;
    public GameObject privacyPanel;
    public GameObject agreementPanel;
    public GameObject declarationPanel;
    public GameObject AboutPanel;



    private string explainText = string.Empty;
    private string privacyText = string.Empty;
    private string agreementText = string.Empty;
    private string declarationText = string.Empty;


    /// <summary>
    /// Buttons left unassigned in the inspector are skipped, so their tab gets no click handler.
    /// </summary>
    void Start()
    {
        if (null != explain)
        {
            UIEventListener.Get(explain).onClick = explainCallback;
        }
        if (null != privacy)
        {
            UIEventListener.Get(privacy).onClick = privacyCallback;
        }
        if (null != agreement)
        {
            UIEventListener.Get(agreement).onClick = agreementCallback;
        }
        if (null != declaration)
        {
            UIEventListener.Get(declaration).onClick = declarationCallback;
        }
    }


    void explainCallback(GameObject btn)
    {
        // The reset must come before the panel is shown. If explainPanel is also in panelGroup,
        // hiding it after showing it would leave it hidden.
        AboutSetAllBtnDisable();
        abouttitle.text = string.Empty;
        aboutcontent.text = string.Empty;
        OutContent.text = string.Empty;
        InnerVersion.text = string.Empty;
        OutVersion.text = string.Empty;
        UISprite sprite = btn.GetComponent<UISprite>();
        sprite.spriteName = "com_btnbg_0";
        explainPanel.SetActive(true);
    }

    void privacyCallback(GameObject btn)
    {
        AboutSetAllBtnDisable();
        abouttitle.text = string.Empty;
        aboutcontent.text = string.Empty;
        OutContent.text = string.Empty;
        InnerVersion.text = string.Empty;
        OutVersion.text = string.Empty;
        UISprite sprite = btn.GetComponent<UISprite>();
        sprite.spriteName = "com_btnbg_0";
        privacyPanel.SetActive(true);

    }

    void agreementCallback(GameObject btn)
    {
        AboutSetAllBtnDisable();
        abouttitle.text = string.Empty;
        aboutcontent.text = string.Empty;
        OutContent.text = string.Empty;
        InnerVersion.text = string.Empty;
        OutVersion.text = string.Empty;
        UISprite sprite = btn.GetComponent<UISprite>();
        sprite.spriteName = "com_btnbg_0";
        agreementPanel.SetActive(true);
    }

    /// <summary>
    /// Same steps as the other tabs in a different order. The result is the same because clearing
    /// the labels does not touch the panels or sprites.
    /// </summary>
    void declarationCallback(GameObject btn)
    {
        AboutSetAllBtnDisable();
        UISprite sprite = btn.GetComponent<UISprite>();
        sprite.spriteName = "com_btnbg_0";
        declarationPanel.SetActive(true);

        abouttitle.text = string.Empty;
        aboutcontent.text = string.Empty;
        OutContent.text = string.Empty;
        InnerVersion.text = string.Empty;
        OutVersion.text = string.Empty;
    }
    /// <summary>
    /// Public method that fills the labels the tab callbacks clear. Only the title, content and
    /// InnerVersion get text; OutContent and OutVersion are emptied.
    /// </summary>
    public void AboutHttp()
    {
        abouttitle.text = "版本信息";
        aboutcontent.text = Global.strVersion;
        OutContent.text = string.Empty;
        OutVersion.text = string.Empty;
        InnerVersion.text = "当前版本:";

    }

    /// <summary>
    /// Resets the whole tab group, and each btnGroup entry must carry a UISprite. A null or empty
    /// array is skipped.
    /// </summary>
    public void AboutSetAllBtnDisable()
    {
        if (btnGroup != null && btnGroup.Length > 0)
        {
            foreach (GameObject btn in btnGroup)
            {
                btn.GetComponent<UISprite>().spriteName = "com_btnbg_4";
            }
        }
        if (panelGroup != null && panelGroup.Length > 0)
        {
            foreach (GameObject panel in panelGroup)
            {
                panel.SetActive(false);
            }
        }
    }
}
