/*
 * A UI row that shows one upgradeable stat (attack, health, action skill, or evolution, chosen by
 * m_index) with its icon, level text, cost and gain, and spends coins or soul counts when its
 * buttons are clicked. Update polls EnableButton every 0.05 s, and EnableButton re-evaluates the
 * buttons only when coins or soul counts differ from the values cached in m_lastCost and
 * m_lastSoul. Two successful single upgrades within 1.5 s reveal a bulk button for three seconds,
 * which buys 10 or 50 levels at once. A promotion click sets the static _EvolutionState to 1, and
 * when Update later reads 2 it resets the state to 0 and rebuilds the panel through initialize.
 */
using UnityEngine;
using StaticData;

public class UIPanelContentEvolution : MonoBehaviour
{
    [SerializeField] UnityEngine.GameObject m_btnUpgrade;
    [SerializeField] UnityEngine.GameObject m_btnEvolution;
    [SerializeField] UnityEngine.GameObject m_btnUpgradeExt;

	[SerializeField] UITexture m_texPortrait;
	[SerializeField] UILabel m_strName;
	[SerializeField] UILabel[] m_strDesc;
    [SerializeField] UILabel m_strUpgradeCost;
    [SerializeField] UILabel m_strUpgradePoint;
    [SerializeField] UILabel m_strPromotion;
    [SerializeField] UILabel m_strUpgradeExt;
    /// <summary>
    /// Selects the stat shown: 0 attack, 1 health, 2 action skill, and any other value the
    /// evolution branch of initialize.
    /// </summary>
    [SerializeField] int m_index;

    /// <summary>
    /// Coin count at the last upgrade-button evaluation, starting at -1 so that the first poll
    /// differs from any non-negative coin count.
    /// </summary>
    long m_lastCost = -1;
    /// <summary>
    /// Cost of the next single level, or of the next evolution, as set by initialize.
    /// </summary>
    long m_upgradeCost;

    /// <summary>
    /// Soul counts per slot at the last evolution evaluation.
    /// </summary>
    int[] m_lastSoul = new int[3];
    /// <summary>
    /// Next evolution record, which NextEvolution fills through ref in initialize.
    /// </summary>
    StaticData.iEvolution m_dbNext = new StaticData.iEvolution();

    float m_timerObserve;
    /// <summary>
    /// m_uxtCount counts successful single upgrades and m_uxtTime measures the time since the first
    /// of them, which together drive the bulk-button reveal.
    /// </summary>
    int m_uxtCount;
    float m_uxtTime;
    float m_timerShowUpgradeExt;
    /// <summary>
    /// Static, so it is shared by every instance: 1 blocks further promotion clicks, and 2 makes an
    /// evolution panel rebuild itself.
    /// </summary>
    public static int _EvolutionState = 0;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnUpgrade, onClickUpgradeState);
        GameDefine.Define.Instance.AddClickEventListener(m_btnUpgradeExt, onClickUpgradeStateExt);
        GameDefine.Define.Instance.AddClickEventListener(m_btnEvolution, onClickPromotion);
    }

	void Start () { 
	
	}

    void OnEnable()
    {
        // Reset to -1 so that a re-enabled panel re-evaluates the evolution button on its next
        // poll.
        m_lastSoul[0] = m_lastSoul[1] = m_lastSoul[2] = -1;

        if (m_btnUpgradeExt != null)
        {
            m_timerShowUpgradeExt = 0.0f;
            m_btnUpgradeExt.SetActive(false);
        }
    }

    void Update()
    {
        // Throttles button evaluation to about twenty checks per second instead of once per frame.
        m_timerObserve += Time.deltaTime;
        if (m_timerObserve > 0.05f)
        {
            m_timerObserve = 0.0f;
            EnableButton();
        }

        // Only a panel with an evolution button consumes state 2, and because the field is static
        // the first such panel to see it resets it.
        if (_EvolutionState == 2 && m_btnEvolution != null)
        {
            _EvolutionState = 0;
            initialize();
        }

        if (m_btnUpgradeExt != null)
        {
            if (m_uxtCount > 0)
            {
                m_uxtTime += Time.deltaTime;
                // Example: a second upgrade 0.8 s after the first gives m_uxtTime below 1.5, so
                // the bulk button appears; at 2.0 s the counters just reset.
                if (m_uxtCount >= 2)
                {
                    if (m_uxtTime < 1.5f)
                    {
                        m_timerShowUpgradeExt = 0.0f;
                        m_btnUpgradeExt.SetActive(true);
                        UpdateUpgradeExtBtn();
                    }
                    m_uxtTime = 0;
                    m_uxtCount = 0;
                }
            }

            if (m_btnUpgradeExt.activeSelf)
            {
                // Truncating to whole seconds refreshes the button once per second, for example
                // when the timer moves from 0.98 to 1.01 (0 to 1); it hides after 3 s.
                int lastShowTime = (int)m_timerShowUpgradeExt;
                m_timerShowUpgradeExt += Time.deltaTime;
                if (lastShowTime != (int)m_timerShowUpgradeExt)
                {
                    UpdateUpgradeExtBtn();
                }

                if (m_timerShowUpgradeExt >= 3.0f)
                {
                    m_timerShowUpgradeExt = 0.0f;
                    m_btnUpgradeExt.SetActive(false);
                }
            }
        }
    }

    void UpdateUpgradeExtBtn()
    {
        // Counts how many consecutive levels, up to 50, the coins cover; with fewer than 10 the
        // button is disabled and hidden, and the label reads +50 only when all 50 are affordable.
        int cnt = 0;
        GetUpgradeCostFromCost(50, ref cnt);
        GameDefine.Define.Instance.SetButtonEnable(m_btnUpgradeExt, cnt >= 10 ? true : false);
        m_strUpgradeExt.text = cnt >= 50 ? "+50" : "+10";      
        if (cnt < 10)
        {
            m_btnUpgradeExt.SetActive(false);
        }
    }

    void EnableButton()
    {
        // Acts only when the coin count changed. When coins are unchanged, control moves on to the
        // evolution check if m_btnEvolution is assigned.
        if (m_btnUpgrade != null && m_lastCost != GameDefine.Define._coin.Long)
        {
            m_lastCost = GameDefine.Define._coin.Long;

            int lv = GameDefine.Define._attackLv.Int;
            if (m_index == 1)
            {
                lv = GameDefine.Define._healthLv.Int;
            }
            else if (m_index == 2)
            {
                lv = GameDefine.Define._attSklLv.Int;
            }

            // Enabled when the coins cover m_upgradeCost and the level is below the 999 cap.
            bool isable = m_lastCost >= m_upgradeCost && lv < 999 ? true : false;
            GameDefine.Define.Instance.SetButtonEnable(m_btnUpgrade, isable);
        }
        else if (m_btnEvolution != null &&
                 m_strPromotion.text != "MAX")
        {
            int soul0  = GameDefine.Define._seoulCount.At(0);
            int soul1  = GameDefine.Define._seoulCount.At(1);
            int soul2  = GameDefine.Define._seoulCount.At(2);

            int needSoulType = 0;

            // Re-evaluate when a soul slot that the next evolution uses has changed, or when coins
            // differ from m_lastCost.
            if ((m_dbNext.Soul1Type > 0 && m_lastSoul[0] != soul0) ||
                (m_dbNext.Soul2Type > 0 && m_lastSoul[1] != soul1) ||
                (m_dbNext.Soul3Type > 0 && m_lastSoul[2] != soul2) ||
                m_lastCost != GameDefine.Define._coin.Long)
            {
                // needSoulType counts the positive soul costs, and the checks below then require
                // the first that many slots to meet their costs. With no positive cost, isable
                // stays false.
                m_lastSoul[0] = soul0;
                if (m_dbNext.Soul1Cost > 0)
                    needSoulType++;

                m_lastSoul[1] = soul1;
                if (m_dbNext.Soul2Cost > 0)
                    needSoulType++;

                m_lastSoul[2] = soul2;
                if (m_dbNext.Soul3Cost > 0)
                    needSoulType++;

                bool isable = false;

                if (needSoulType == 1)
				{
                    if (m_lastSoul[0] >= m_dbNext.Soul1Cost)
                        isable = true;
                }
                else if (needSoulType == 2)
                {
                    if (m_lastSoul[0] >= m_dbNext.Soul1Cost &&
                        m_lastSoul[1] >= m_dbNext.Soul2Cost)
                        isable = true;
                }
                else if (needSoulType == 3)
                {
                    if (m_lastSoul[0] >= m_dbNext.Soul1Cost &&
                        m_lastSoul[1] >= m_dbNext.Soul2Cost &&
                        m_lastSoul[2] >= m_dbNext.Soul3Cost)
                        isable = true;
                }

                if (isable)
                {
                    // The soul requirements alone are not enough: the rebirth coin cost must also
                    // be covered.
                    if(GameDefine.Define._coin.Long < m_dbNext.GetRebirthCost())
                        isable = false;
                }

                GameDefine.Define.Instance.SetButtonEnable(m_btnEvolution, isable);
            }
        }
    }

    public void initialize()
    {
        if (m_index == 0)       // 0은 어태치
        {
            int lv = GameDefine.Define._attackLv.Int;
            long currentPoint = GameRuns.Instance.GetAttackPowerFromLv(lv);
            long nextPoint    = GameRuns.Instance.GetAttackPowerFromLv(lv + 1);

			m_texPortrait.mainTexture = Resources.Load("Texture/Equip/play_equip_icon00") as Texture;
			m_strName.text = Localization.Get("AttackPower") + Localization.Get("Increase") + " Lv " + lv;

			m_strDesc[0].text = Localization.Get("AttackPower") + " + " + currentPoint;

            // The cost and gain describe moving from lv to lv + 1, and the gain shown is nextPoint
            // minus currentPoint.
            m_upgradeCost = GetUpgradeCostFromLv(lv);
            m_strUpgradeCost.text = m_upgradeCost.ToString();
            m_strUpgradePoint.text = "+"+ (nextPoint - currentPoint);
        }
        else if (m_index == 1)
        {
            int lv = GameDefine.Define._healthLv.Int;
            long currentPoint = GameRuns.Instance.GetHealthPointFromLv(lv);
            long nextPoint    = GameRuns.Instance.GetHealthPointFromLv(lv + 1);

			m_texPortrait.mainTexture = Resources.Load("Texture/Equip/play_equip_icon01") as Texture;
			m_strName.text = Localization.Get("HealthPoint") + Localization.Get("Increase")  + " Lv " + lv;
			m_strDesc[0].text = Localization.Get("HealthPoint") +  " + " + currentPoint;

            m_upgradeCost = GetUpgradeCostFromLv(lv);
            m_strUpgradeCost.text = m_upgradeCost.ToString();
            m_strUpgradePoint.text = "+" + (nextPoint - currentPoint);
        }
        else if (m_index == 2)
        {
            int lv = GameDefine.Define._attSklLv.Int;
            long currentPoint = GameRuns.Instance.GetActionSkillPowerFromLv(lv);
            long nextPoint = GameRuns.Instance.GetActionSkillPowerFromLv(lv + 1);

			m_texPortrait.mainTexture = Resources.Load("Texture/Equip/play_equip_icon02") as Texture;
			m_strName.text = Localization.Get("ActionSkill") + " Lv " + lv;
			m_strDesc[0].text = Localization.Get("AttackPower") + " + " + currentPoint;
            
            m_upgradeCost = GetUpgradeCostFromLv(lv);
            m_strUpgradeCost.text = m_upgradeCost.ToString();
            m_strUpgradePoint.text = "+" + (nextPoint - currentPoint);
        }
        else       // 진화
        {
            int lv = GameDefine.Define._evolutionLv.Int;

            // The evolution table is indexed by the current evolution level.
            StaticData.iEvolution currentData = StaticData.EvolutionData.Instance.GetArrEvolution[lv];

			m_texPortrait.mainTexture = Resources.Load("Texture/Equip/" + currentData.IconName) as Texture;
			m_strName.text = Localization.Get(currentData.NameCode);
            
            string increaseText = Localization.Get("Increase");
			m_strDesc[0].text =  string.Format("{0} {1}% {2}", Localization.Get("AttackPower"), currentData.AttackPoint.Int, increaseText);
			m_strDesc[1].text =  string.Format("{0} {1}% {2}", Localization.Get("CriticalPoint"), currentData.CriticalPoint.Int, increaseText);
			m_strDesc[2].text =  string.Format("{0} {1}% {2}", Localization.Get("CriticalPower"), currentData.CriticalDamage.Int, increaseText);

            // A false result means there is no further evolution. The "MAX" text it leaves is what
            // EnableButton and onClickPromotion test to stop.
            if(StaticData.EvolutionData.Instance.NextEvolution(ref m_dbNext))
            {
                m_upgradeCost = m_dbNext.GetRebirthCost();
                m_strPromotion.text = Localization.Get("Promotion");
                // The "#,##0" format groups thousands, so 1234567 is shown as 1,234,567.
                m_strUpgradeCost.text = m_dbNext.GetRebirthCost().ToString("#,##0");
            }
            else
            {
                m_strPromotion.text = "MAX";
                m_strUpgradeCost.text = "MAX";
            }
        }
        // Refreshes enablement against the new cost, but it acts only if the cached coin or soul
        // values differ.
        EnableButton();
    }

    long GetUpgradeCostFromLv(long lv)
    {
        // A cubic cost curve, rounded by adding 0.5 before truncation. Example: lv 1 gives 99.9038
        // + 0.5, which becomes 100; lv 10 gives 421.094 + 0.5, which becomes 421.
        long retCost = (long)(0.125 * (lv * lv * lv) + 2.1875 * (lv * lv) - 2.2497 * lv + 99.841 + 0.5);
        if (GameDefine.Define._abilityLv.At(8) > 0)
        {
            // Ability slot 8 discounts the cost by its level times UpdradePoint percent. Example:
            // level 2 with a point of 5 gives 10%, so 421 minus 42 (truncated from 42.1) is 379.
            retCost -= (long)(retCost * (GameDefine.Define._abilityLv.At(8) * StaticData.AbilityData.Instance.GetArrAbility[8].UpdradePoint * 0.01f));
        }

        // Clamps the cost when the discount exceeds 100%.
        if (retCost < 0)
            retCost = 0;

        return retCost;
    }

    /// <summary>
    /// Greedily adds consecutive level costs from the current level while the running total stays
    /// within the coins, stopping after maxNum levels or at level 999. cnt returns the number of
    /// levels bought. Example without discount: lv 1 with 250 coins adds 100 and 105 (205), and lv
    /// 3 costs 116, so the result is 205 with cnt 2.
    /// </summary>
    long GetUpgradeCostFromCost(int maxNum, ref int cnt)
    {
        long retVal = 0;
        cnt = 0;

        int curLv = GameDefine.Define._attackLv.Int;
        if (m_index == 1)
        {
            curLv = GameDefine.Define._healthLv.Int;
        }
        else if (m_index == 2)
        {
            curLv = GameDefine.Define._attSklLv.Int;
        }

        for (int i = curLv; i < curLv + maxNum; ++i)
        {
            if (i >= 999)
                break;

            long levelCost = GetUpgradeCostFromLv(i);
            if(GameDefine.Define._coin.Long >= retVal + levelCost )
            {
                retVal += levelCost;
                cnt++;
            }
            else
                break;
        }

        return retVal;
    }

    bool UpgradeState(int count, long cost)
    {
        GPlayer player = GPlayer.Instance;

        // An unaffordable request plays a failure sound and changes nothing.
        if (GameDefine.Define._coin.Long < cost)
        {
            GameRuns.Instance.play_wave("button_none", false);
            return false;
        }

        GameRuns.Instance.play_wave("button_upgrade", false);

        if (m_index == 0)
        {
            if (GameDefine.Define._attackLv.Int >= 999)
                return false;

            // The level rises before coins are deducted and saved, so the saved state holds both;
            // initialize then shows the new level and the next cost.
            GameDefine.Define._attackLv.Int += count;
            player.attPoint = player.GetLastAttackPoint(false);
        }
        else if (m_index == 1)
        {
            if (GameDefine.Define._healthLv.Int >= 999)
                return false;

            GameDefine.Define._healthLv.Int += count;
            player.UpdateMaxHealthPoint(false);
        }
        else if (m_index == 2)
        {
            if (GameDefine.Define._attSklLv.Int >= 999)
                return false;

            GameDefine.Define._attSklLv.Int += count;
        }

        GameDefine.Define._coin.Long -= cost;
        GameDefine.Define.Instance.save_information();
        initialize();
        UIPanelMain._isNeedLabelUpdate = true;

        GameRuns.Instance.CreateLvUpEffect(GPlayer.Instance.gameObject);

        return true;
    }

    void onClickUpgradeState(GameObject go)
    {
        // Only upgrades that succeed count toward revealing the bulk button.
        if (UpgradeState(1, m_upgradeCost))
            m_uxtCount++;
    }

    void onClickUpgradeStateExt(GameObject go)
    {
        // Each bulk click restarts the three-second visibility window.
        m_timerShowUpgradeExt = 0.0f;

        int cnt = 0;
        long cost = GetUpgradeCostFromCost(50, ref cnt);

        int addCnt = 10;
        if (cnt >= 50)
            addCnt = 50;

        // When fewer than 50 levels are affordable, the cost is recomputed for exactly 10.
        // Example: 23 affordable gives addCnt 10, which is charged for 10 levels; 7 affordable
        // leaves cnt at 7, so nothing is bought.
        if (addCnt != cnt)
            cost = GetUpgradeCostFromCost(addCnt, ref cnt);

        if (cnt >= 10)
        {
            UpgradeState(addCnt, cost);
            UpdateUpgradeExtBtn();
        }
    }   

    void onClickPromotion(GameObject go)
    {
        GPlayer player = GPlayer.Instance;
        // Ignored while an evolution is in progress, or while the player is dead or out of battle.
        if (_EvolutionState > 0 ||
            player.currentState == GPlayer.ePleyType.Died ||
            player.currentState == GPlayer.ePleyType.OutBattle)
            return;

        if (UIPanelForeground.Instance.isFadeRunning())
            return;

        if (m_strPromotion.text == "MAX")
            return;

        // Each soul slot is checked directly against its cost, and a zero cost always passes.
        if (GameDefine.Define._seoulCount.At(0) < m_dbNext.Soul1Cost ||
            GameDefine.Define._seoulCount.At(1) < m_dbNext.Soul2Cost ||
            GameDefine.Define._seoulCount.At(2) < m_dbNext.Soul3Cost)
            return;

        GameRuns.Instance.play_wave("evolution", false);
        UIPanelForeground.Instance.obNoticEvolution.SetActive(false);

        GameRuns.Instance.NextEvolution();

        // Blocks repeat promotion clicks until Update sees state 2 and rebuilds the panel.
        _EvolutionState = 1;
    }
}
