/*
 * Lets the player switch among four languages. Each language button handler ignores the language
 * already in use, stores the chosen index in m_select and opens a two-button message box. Its OK
 * callback writes that index to GameDefine.Define._language, saves options, applies the language
 * and fades into the GameRuns scene. Awake registers all five button handlers.
 */
using UnityEngine;

public class UIPanelLanguage : UIPanelBasic
{
    [SerializeField] GameObject m_btnExit;
    [SerializeField] GameObject m_btnEnglish;
    [SerializeField] GameObject m_btnKorean;
    [SerializeField] GameObject m_btnChina;
    [SerializeField] GameObject m_btnJapan;

    /// <summary>
    /// Index chosen by the last language button, 0 to 3. Only onOKCallback reads it, so a handler
    /// sets it before showing the message box.
    /// </summary>
    int m_select;

    // Use this for initialization
    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnExit, onClickExit);
        GameDefine.Define.Instance.AddClickEventListener(m_btnEnglish, onClickEnglish);
        GameDefine.Define.Instance.AddClickEventListener(m_btnKorean, onClickKorean);
        GameDefine.Define.Instance.AddClickEventListener(m_btnChina, onClickChina);
        GameDefine.Define.Instance.AddClickEventListener(m_btnJapan, onClickJapan);
    }

    void Start()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void Show()
    {
    }

    #region private

    void onOKCallback()
    {
        // The index is assigned before save_option and SettingLanguage are called. GameRuns then
        // loads through a 0.5 and 0.5 fade to black.
        GameDefine.Define._language = m_select;
        GameDefine.Define.Instance.save_option();
        GameDefine.Define.Instance.SettingLanguage();
        AutoFade.LoadLevel("GameRuns", 0.5f, 0.5f, Color.black);
    }
    
    void onClickExit(GameObject go)
    {
        OnOut();
    }

    void onClickEnglish(GameObject go)
    {
        // Clicking the current language returns early, so no confirmation appears.
        if (GameDefine.Define._language == 0)
            return;

        m_select = 0;
        string tail = Localization.Get("Language00");
        // Nothing changes until the player confirms; the other three handlers repeat this with
        // indices 1 to 3.
        GameRuns.Instance.ShowTwoButtonMessagebox(Localization.Get("OK"), Localization.Get("LanguageChange", tail), onOKCallback);
    }

    void onClickKorean(GameObject go)
    {
        if (GameDefine.Define._language == 1)
            return;

        m_select = 1;
        string tail = Localization.Get("Language01");
        GameRuns.Instance.ShowTwoButtonMessagebox(Localization.Get("OK"), Localization.Get("LanguageChange", tail), onOKCallback);
    }

    void onClickChina(GameObject go)
    {
        if (GameDefine.Define._language == 2)
            return;

        m_select = 2;
        string tail = Localization.Get("Language02");
        GameRuns.Instance.ShowTwoButtonMessagebox(Localization.Get("OK"), Localization.Get("LanguageChange", tail), onOKCallback);
    }

    void onClickJapan(GameObject go)
    {
        if (GameDefine.Define._language == 3)
            return;

        m_select = 3;
        string tail = Localization.Get("Language03");
        GameRuns.Instance.ShowTwoButtonMessagebox(Localization.Get("OK"), Localization.Get("LanguageChange", tail), onOKCallback);
    }

    #endregion
}
