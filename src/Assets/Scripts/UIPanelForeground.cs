/*
 * Singleton MonoBehaviour for the foreground overlay, set in Awake and reached through the static
 * Instance. It exposes the fade sprites, a touch-blocking wall, notice objects and the rebirth
 * panel to other code. isFadeRunning reports whether the black or white fade is showing,
 * SetRebirthInfo fills the rebirth panel, and CheckNoticRebirth shows the rebirth notice once.
 */
using UnityEngine;


public class UIPanelForeground : MonoBehaviour
{
    /// <summary>
    /// Holds the last instance whose Awake ran, and is null before any has run.
    /// </summary>
    private static UIPanelForeground m_instance = null;

    [SerializeField] private UISprite m_fadeBackgroundBlackTop;
    [SerializeField] private UISprite m_fadeBackgroundBlack;
    [SerializeField] private UISprite m_fadeBackgroundWhite;

    [SerializeField] private GameObject m_obNoticQuest;
    [SerializeField] private GameObject m_obNoticEvolution;
    [SerializeField] private GameObject m_obNoticRebirth;
    [SerializeField] private GameObject m_obNoticColleague;
    
    [SerializeField] private GameObject m_obTouchWall;

    [SerializeField] private GameObject m_obRebirth;
    [SerializeField] private UILabel    m_strRebirth;
    [SerializeField] private UILabel    m_strGeneration;
    [SerializeField] private UILabel    m_strTalent;

    public static UIPanelForeground Instance
    {
        get{ return m_instance; }
    }

    public UISprite FadeBackgroundBlackTop
    {
        get{ return m_fadeBackgroundBlackTop; }
    }

    public UISprite FadeBackgroundBlack
    {
        get{ return m_fadeBackgroundBlack; }
    }

    public UISprite FadeBackgroundWhite
    {
        get{ return m_fadeBackgroundWhite; }
    }

    public GameObject obTouchWall
    {
        get{ return m_obTouchWall; }
    }

    public GameObject obNoticQuest
    {
        get{ return m_obNoticQuest; }
    }

    public GameObject obNoticEvolution
    {
        get{ return m_obNoticEvolution; }
    }

    public GameObject obNoticRebirth
    {
        get{ return m_obNoticRebirth; }
    }

    public GameObject obNoticColleague
    {
        get{ return m_obNoticColleague; }
    }

    public GameObject obRebirth
    {
        get{ return m_obRebirth; }
    }

    void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// Only the black and white fades count; the top black sprite is not checked.
    /// </summary>
    public bool isFadeRunning()
    {
        if(m_fadeBackgroundBlack.gameObject.activeSelf == true) {
            return true;
        }
        if(m_fadeBackgroundWhite.gameObject.activeSelf == true) {
            return true;
        }
        
        return false;
    }

    public void SetRebirthInfo()
    {
        m_obRebirth.SetActive(true);
        m_strRebirth.text = string.Format("-{0}-",Localization.Get("Evolution"));
        // The generation number is the first ability level plus one, e.g. level 0 shows generation
        // 1.
        m_strGeneration.text = Localization.Get("PlayerName",GameDefine.Define._abilityLv.At(0) + 1);
        // The talent line is shown only when the talent value is above 0.
        m_strTalent.gameObject.SetActive(GameDefine.Define._talent.Int > 0);
        
        if(m_strTalent.gameObject.activeSelf == true)
        {
            m_strTalent.text = UIPanelMain.GetTalentDesc();
        }
    }

    public void CheckNoticRebirth()
    {
        // From stage 100 on, the notice appears once per PlayerPrefs store, guarded by the
        // "NoticRebirth" flag.
        if(GameDefine.Define._stage.Int >= 100 && PlayerPrefs.HasKey("NoticRebirth") == false)
        {
            PlayerPrefs.SetInt("NoticRebirth",1);

            m_obNoticRebirth.SetActive(true);
        }
    }

}
