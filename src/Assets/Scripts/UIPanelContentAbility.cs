/*
 * Shows one ability entry and handles its button. Entry ID 0 is the promotion entry: its button
 * opens the rebirth prompt and is enabled once the stage passes 99. Other entries show an upgrade
 * button that spends seals to raise that ability's level. FixedUpdate polls the watched counter
 * and reruns UpdateUpgradeButton only when it changes. An upgrade refreshes the labels,
 * recalculates the player stat that the ability feeds, flags the main panel labels for update and
 * saves.
 */
using UnityEngine;

public class UIPanelContentAbility : MonoBehaviour {


    [SerializeField]
    UITexture m_texPortrait;
    [SerializeField]
    UILabel m_strName;
    [SerializeField]
    UILabel m_strDesc;
    [SerializeField]
    UILabel m_strSealNum;
    [SerializeField]
    UILabel m_strUpgradePoint;
    [SerializeField]
    GameObject m_btnPromotion;
    [SerializeField]
    GameObject m_btnUpgrade;
    [SerializeField]
    GameObject m_obIcon;

    StaticData.iAbility     m_data;
    /// <summary>
    /// Last seen value of the counter the button depends on: the stage for ID 0, the seal count
    /// otherwise.
    /// </summary>
    int m_lastSealNum;
    //------------------------------------------------------------------
    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnPromotion, onClickPromotion);
        GameDefine.Define.Instance.AddClickEventListener(m_btnUpgrade, onClickUpgrade);
    }

    void Start()
    {
    }

    void OnEnable()
    {
        if (UIPanelForeground.Instance.obNoticRebirth.activeSelf)
        {
            UIPanelForeground.Instance.obNoticRebirth.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        if (m_data.ID > 0)
        {
            if (m_lastSealNum != GameDefine.Define._sealCount.Int)
            {
                m_lastSealNum = GameDefine.Define._sealCount.Int;
                UpdateUpgradeButton();
            }
        }
        else
        {
            if (m_lastSealNum != GameDefine.Define._stage.Int)
            {
                m_lastSealNum = GameDefine.Define._stage.Int;
                UpdateUpgradeButton();
            }
        }
    }

    /// <summary>
    /// Refreshes the labels first, then enables the upgrade button when the seals cover
    /// GetNeedSealCount, or the promotion button when the stage is above 99.
    /// </summary>
    void UpdateUpgradeButton()
    {
        UpdateLabelText();

        if (m_data.ID > 0)
        {
            if (m_btnUpgrade != null)
            {
                int need = GetNeedSealCount();
                GameDefine.Define.Instance.SetButtonEnable(m_btnUpgrade, GameDefine.Define._sealCount.Int >= need);
            }
        }
        else
        {
            if (m_btnPromotion != null)
            {
                GameDefine.Define.Instance.SetButtonEnable(m_btnPromotion, GameDefine.Define._stage.Int > 99);
            }
        }
    }

    /// <summary>
    /// Reruns initialize with the stored entry, so an earlier call with data must have set m_data.
    /// </summary>
    public void initialize()
    {
        initialize(m_data);
    }

    public void initialize(StaticData.iAbility data)
    {
        m_data = data;

        // Seeding the cache with the current value stops FixedUpdate from running a second refresh
        // right after this one.
        m_lastSealNum = m_data.ID == 0 ? GameDefine.Define._stage.Int : GameDefine.Define._sealCount.Int;

        m_btnPromotion.SetActive(m_data.ID == 0);
        // Exactly one button is shown: promotion for ID 0, upgrade for the rest.
        m_btnUpgrade.SetActive(!m_btnPromotion.activeSelf);
        m_texPortrait.mainTexture = Resources.Load<Texture>("Texture/Abiliity/" + m_data.IconName);
        
        UpdateUpgradeButton();
    }

    void UpdateLabelText()
    {
        int lv = GameDefine.Define._abilityLv.At(m_data.ID);

        // ID 0 shows no level. ID 4 works in health restore points computed by GPlayer rather than
        // percentages, and its gain is the difference between the next level and the current one.
        if (m_data.ID == 0)
        {
            m_strName.text = Localization.Get(m_data.NameCode);
        }
        else
        {
            m_strName.text = Localization.Get(m_data.NameCode) + " Lv " + lv;
        }

        m_strSealNum.text = "x " + GetNeedSealCount();

        if (m_data.ID == 4)
        {
            int cur = GPlayer.Instance.GetHealthRestorePointFromAbility( GameDefine.Define._abilityLv.At(4) );
            int next = GPlayer.Instance.GetHealthRestorePointFromAbility( GameDefine.Define._abilityLv.At(4) + 1 );
            m_strUpgradePoint.text = string.Format("+{0}", next - cur);
        }
        else
        {
            m_strUpgradePoint.text = string.Format("+{0}%", m_data.UpdradePoint);
        }
        if (m_data.ID == 0)
        {
            m_strDesc.text = Localization.Get(m_data.DescCode);
        }
        else if (m_data.ID == 4)
        {
            m_strDesc.text = Localization.Get(m_data.DescCode, GPlayer.Instance.GetHealthRestorePointFromAbility(GameDefine.Define._abilityLv.At(4)));
        }
        else
        {
            m_strDesc.text = Localization.Get(m_data.DescCode, m_data.UpdradePoint * lv);
        }

        // 최대치 제한이 있는 경우
        if (m_data.MaxPoint > 0 && lv >= m_data.MaxPoint)
        {
            // A MaxPoint of 0 means no cap. At the cap the seal cost and icon are hidden, and the
            // gain label becomes a larger, recentred MAX.
            m_strSealNum.gameObject.SetActive(false);
            m_obIcon.SetActive(false);

            m_strUpgradePoint.text = "MAX";
            m_strUpgradePoint.fontSize = 45;
            m_strUpgradePoint.transform.localPosition = new Vector3(0f, -8f, 0f);
        }
    }

    /// <summary>
    /// Levels 0 and 1 both cost UseSealNumBase, and each level above 1 adds UseSealNumUpgrade. With
    /// base 10 and step 5, level 3 needs 10 + 5*2 = 20.
    /// </summary>
    int GetNeedSealCount()
    {
        int lv = GameDefine.Define._abilityLv.At(m_data.ID);
        int need = m_data.UseSealNumBase;
        if (lv > 0)
        {
            need += m_data.UseSealNumUpgrade * (lv-1);
        }
        return need;
    }

    void onClickPromotion(GameObject go)
    {
        // The click is ignored when the player's state ranks after Died in ePleyType, or while a
        // foreground fade runs.
        if (GPlayer.Instance.currentState > GPlayer.ePleyType.Died) return;

        if (UIPanelForeground.Instance.isFadeRunning())
            return;

        var p = GameRuns.Instance.GetPanel(GameRuns.ePanelType.RebirthAsk) as UIPanelRebirthAsk;
        p.Show();
    }

    void onClickUpgrade(GameObject go)
    {
        int lv = GameDefine.Define._abilityLv.At(m_data.ID);

        // 최대 레벨 제한 확인 
        if (m_data.MaxPoint > 0 && lv >= m_data.MaxPoint)
        {
            // A capped ability stops here, before any seals are spent.
            return;
        }

        GameRuns.Instance.play_wave("button_upgrade");
        int need = GetNeedSealCount();
        // The cost is read before the level is raised, so the price paid is the one for the
        // current level.
        GameDefine.Define._sealCount.Int -= need;
        GameDefine.Define._abilityLv.SetAt(m_data.ID, lv+1);

        UpdateLabelText();
        UIPanelMain._isNeedLabelUpdate = true;

        var p = GPlayer.Instance;
        // Cached player stats are recomputed at once: ID 2 attack, ID 3 max health and ID 4 health
        // restore. ID 8 rebuilds the quest menu instead.
        switch (m_data.ID)
        {
            case 2: 
                p.attPoint = p.GetLastAttackPoint(false);
                break;
           case 3: 
                p.maxHealthPoint = p.GetLastHealthPoint();
               break;
            case 4:
                p.healthRestorePoint = p.GetLastHealthRestorePoint();
                break;
            case 8:
                GameRuns.Instance.m_panelMain.UpdateQuestMenu();
                break;
        }

        GameDefine.Define.Instance.save_information();
    }
}
