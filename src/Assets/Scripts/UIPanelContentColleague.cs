/*
 * Drives the colleague tab in two roles. In the header role (initializeHead) it shows the four
 * team slots, sells the next locked slot for stones, shows the team icons, and summons a random
 * unowned colleague for seals. In the detail role (initialize with a colleague) it shows that
 * colleague's level, buff and attack text, upgrades it for seals, and adds it to or removes it
 * from the team. Levels, slots and currencies live in the shared Define arrays and are saved after
 * each change. Update re-checks the buttons whenever the seal count changes.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDefine;

public class UIPanelContentColleague : MonoBehaviour {
    [SerializeField]
    GameObject  m_btnSummon;
    [SerializeField]
    GameObject  m_btnUpgrade;
    [SerializeField]
    GameObject  m_btnOutMember;
    [SerializeField]
    GameObject  m_btnGetMember;
    [SerializeField]
    GameObject  m_btnState;
    [SerializeField]
    UILabel     m_strSummonCost;
    [SerializeField]
    UILabel     m_strUpgradeCost;
    [SerializeField]
    UITexture   m_texPortrait;
    [SerializeField]
    UILabel     m_strName;
    [SerializeField]
    UILabel     m_strDesc1;
    [SerializeField]
    UILabel     m_strDesc2;

    [SerializeField]
    GameObject[] m_btnSlot;
    [SerializeField]
    GameObject[] m_obSlotCost;
    [SerializeField]
    UISprite[] m_sprSlotCost;
    [SerializeField]
    UITexture[] m_texTeam;
    [SerializeField]
    UILabel[] m_strTeamCost;


    [SerializeField]
    GameObject m_obIcon;
    [SerializeField]
    UILabel m_strUpgradeName;

    /// <summary>
    /// Price tables filled by initArray: m_slotcost is indexed by slot, and m_upgradecost by the
    /// current colleague level minus one.
    /// </summary>
    AntiHackIntArray m_slotcost = new AntiHackIntArray(4);
    AntiHackIntArray m_upgradecost = new AntiHackIntArray(5);


    StaticData.iColleague   m_data;
    /// <summary>
    /// Number of owned colleagues at the last ResetSummonCost; it sets the summon price.
    /// </summary>
    int         m_armycount;
    /// <summary>
    /// Slot picked in onClickSlot, read later by the confirmation callback.
    /// </summary>
    int         m_buyslotIndex;
    /// <summary>
    /// The summon price in the header role, or the current upgrade price in the detail role.
    /// </summary>
    int         m_cost;
    /// <summary>
    /// Seal count at the last button update. Setting it to -1 forces the next Update to refresh the
    /// buttons.
    /// </summary>
    int         m_lastSealNum;
    //------------------------------------------------------------------
    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnSummon, onClickSummon);
        GameDefine.Define.Instance.AddClickEventListener(m_btnUpgrade, onClickUpgrade);
        GameDefine.Define.Instance.AddClickEventListener(m_btnOutMember, onClickOutMember);
        GameDefine.Define.Instance.AddClickEventListener(m_btnGetMember, onClickGetMember);
        GameDefine.Define.Instance.AddClickEventListener(m_btnState, onClickShowState);

        // All slot buttons share one handler, which finds the slot by comparing the clicked
        // object.
        for (int i = 0; i < m_btnSlot.Length; i++)
        {
            GameDefine.Define.Instance.AddClickEventListener(m_btnSlot[i], onClickSlot);
        }
    }

    void OnEnable()
    {
        m_lastSealNum = -1;
        if (UIPanelForeground.Instance.obNoticColleague.activeSelf)
        {
            UIPanelForeground.Instance.obNoticColleague.SetActive(false);
        }
    }

    void Start()
    {
    }

    void Update()
    {
        UpdateUpgradeButton();
    }

    //------------------------------------------------------------------
    void UpdateUpgradeButton()
    {
        // Buttons are re-evaluated only when the seal count has changed since the last check.
        if (m_lastSealNum != GameDefine.Define._sealCount.Int)
        {
            m_lastSealNum = GameDefine.Define._sealCount.Int;
            
            // A non-null summon button selects the summon check, which needs enough seals and at
            // least one colleague not yet owned. Otherwise a visible upgrade button just needs
            // seals for m_cost.
            if (m_btnSummon != null)
            {               
                GameDefine.Define.Instance.UpdateButtonEnable(m_btnSummon, GameDefine.Define._sealCount.Int >= m_cost && m_armycount < StaticData.ColleagueData.Instance.GetArrColleague.Count);
            }
            else  if (m_btnUpgrade != null && m_btnUpgrade.activeSelf)
            {
                GameDefine.Define.Instance.SetButtonEnable(m_btnUpgrade, GameDefine.Define._sealCount.Int >= m_cost);
            }
        }
    }

    int GetSummonCost()
    {
        // The price grows with the colleagues owned: owning 3 makes the next summon cost 300, and
        // with none owned it is free.
        return m_armycount * 100;
    }

    //------------------------------------------------------------------
    public void SetTeamIcon(int i, Texture tex)
    {
        // A null texture hides the slot's icon rather than showing an empty one.
        m_texTeam[i].gameObject.SetActive(tex != null);
        m_texTeam[i].mainTexture = tex;
    }

    void initArray()
    {
        // Slots 0 and 1 cost nothing, slot 2 costs 200 stones and slot 3 costs 500. Upgrade prices
        // are listed by current level, from 100 at level 1 up to 800.
        int[] slotCosts = new int[4] { 0, 0, 200, 500 };
        int[] upgradeCosts = new int[5] { 100, 200 , 400, 600, 800 };
        m_slotcost.SetAt( slotCosts );
        m_upgradecost.SetAt( upgradeCosts );
    }

    void ResetSummonCost()
    {
        // Colleagues with a level above 0 count as owned; the resulting summon price is shown.
        m_armycount = 0;

        for (int i = 0; i < GameDefine.Define._armyLv.GetSize(); i++)
        {
            if (GameDefine.Define._armyLv.At(i) > 0)
            {
                m_armycount++;
            }
        }

        m_cost = GetSummonCost();
        m_strSummonCost.text = "x" + m_cost;
    }

    //----------------------------------------------------------------
    public void initializeHead()
    {
        initArray();

        // A slot with any value above 0 is bought and shows the plain sprite with no price.
        // Unbought slots start hidden.
        for (int i = 0; i < GameDefine.Define._armyslotbuy.GetSize(); i++)
        {
            m_btnSlot[i].SetActive(GameDefine.Define._armyslotbuy.At(i) > 0);
            if (m_btnSlot[i].activeSelf)
            {
                m_sprSlotCost[i].spriteName = "black";
                m_obSlotCost[i].SetActive(false);
            }
        }

        // Only the next slot for sale is shown with its price: slot 2 while it is unbought,
        // otherwise slot 3. Slot 3 therefore can only be bought after slot 2.
        if (GameDefine.Define._armyslotbuy.At(2) == 0)
        {
            m_btnSlot[2].SetActive(true);
            m_sprSlotCost[2].spriteName = "play_button_normal03";
            m_obSlotCost[2].SetActive(true);
        }
        else if (GameDefine.Define._armyslotbuy.At(3) == 0)
        {
            m_btnSlot[3].SetActive(true);
            m_sprSlotCost[3].spriteName = "play_button_normal03";
            m_obSlotCost[3].SetActive(true);
        }

        m_strTeamCost[2].text = "x" + m_slotcost.At( 2 );
        m_strTeamCost[3].text = "x" + m_slotcost.At( 3 );

        ResetSummonCost();

        // Each team slot stores a colleague ID, or 0 when empty. Icon files are numbered from 0,
        // so ID 3 loads play_army_icon02.
        for (int i = 0; i < GameDefine.Define._armyslotidnr.GetSize(); i++)
        {
            int v = GameDefine.Define._armyslotidnr.At(i);
            m_texTeam[i].gameObject.SetActive(v > 0);
            if (v > 0)
            {
                SetTeamIcon(i, Resources.Load(string.Format("Texture/Army/play_army_icon{0:00}", v - 1)) as Texture);
            }
        }

        // This sets the first state from seals alone. Update applies the full summon check once
        // the seal count differs from m_lastSealNum.
        GameDefine.Define.Instance.SetButtonEnable(m_btnSummon, GameDefine.Define._sealCount.Int >= m_cost);
    }

    //------------------------------------------------------------
    public void initialize()
    {
        initialize(m_data);
    }

    public void initialize(StaticData.iColleague data)
    {
        // The price tables are filled first because the upgrade price below is read from them.
        initArray();

        m_data = data;

        // The stored level is read at ID-1. The bonus from GetLastColleagueLvAdd goes only into
        // the level used for the descriptions.
        int lv = GameDefine.Define._armyLv.At(data.ID - 1);
        int add = GPlayer.Instance.GetLastColleagueLvAdd();

        m_texPortrait.mainTexture = m_data.GetIcon();
        if (add > 0)
        {
            m_strName.text = string.Format("-{0}- Lv{1}(+{2})", Localization.Get(m_data.NameCode), lv, add);
        }
        else
        {
            m_strName.text = string.Format("-{0}- Lv{1}", Localization.Get(m_data.NameCode), lv);
        }

        m_strDesc1.text = GetDesc1(m_data, lv+add);
        m_strDesc2.text = GetDesc2(m_data, lv + add);

        int[] teams = GameDefine.Define._armyslotidnr.ToIntArray();
        // The join button shows when the colleague is in none of the four team slots; otherwise
        // the leave button shows. ToIntArray must yield at least four entries.
        m_btnGetMember.SetActive(teams[0] != m_data.ID && teams[1] != m_data.ID && teams[2] != m_data.ID && teams[3] != m_data.ID);
        m_btnOutMember.SetActive(!m_btnGetMember.activeSelf);

        //----------------------------------------------------
        m_cost = m_upgradecost.At( lv - 1 );
        // The price uses the stored level without the bonus: level 2 reads index 1, which is 200
        // seals.
        m_strUpgradeCost.text = "x" + m_upgradecost.At(lv - 1);
        m_strUpgradeName.text = Localization.Get("Reinforce");

        // At or above MaxLv the price and icon are hidden, and the label becomes a larger,
        // recentred MAX.
        if (lv > 0 && lv >= m_data.MaxLv)
        {
            m_strUpgradeCost.gameObject.SetActive(false);
            m_obIcon.SetActive(false);
            m_strUpgradeName.text = "MAX";
            m_strUpgradeName.transform.localPosition = new Vector3(0f, -8f, 0f);
            m_strUpgradeName.fontSize = 45;
        }
    }

    /// <summary>
    /// Appends one localized buff line for the given type. A type without a case appends nothing.
    /// </summary>
    static void GetDescText(ref string strBuf, GameDefine.eBuffType type, int point)
    {
        switch (type)
        {
            case GameDefine.eBuffType.Attack_Point:
                strBuf += string.Format("{0} +{1}", Localization.Get("AttackPower"), point);
                break;
            case GameDefine.eBuffType.Attack_Percent:
                strBuf += string.Format("{0} +{1}%", Localization.Get("AttackPower"), point);
                break;
            case GameDefine.eBuffType.Health_Point:
                strBuf += string.Format("{0} +{1}", Localization.Get("HealthPoint"), point);
                break;
            case GameDefine.eBuffType.Health_Percent:
                strBuf += string.Format("{0} +{1}%", Localization.Get("HealthPoint"), point);
                break;
            case GameDefine.eBuffType.Critical_Percent:
                strBuf += string.Format("{0} +{1}%", Localization.Get("CriticalPoint"), point);
                break;
            case GameDefine.eBuffType.Critical_Damage:
                strBuf += string.Format("{0} +{1}%", Localization.Get("CriticalPower"), point);
                break;
            case GameDefine.eBuffType.Avoid_Percent:
                strBuf += string.Format("{0} +{1}%", Localization.Get("AvoidPoint"), point);
                break;
            case GameDefine.eBuffType.EnemyHealth_Percent:
                strBuf += string.Format("{0} +{1}% {2}", Localization.Get("EnemyHealth"), point, Localization.Get("Decrease"));
                break;
            case GameDefine.eBuffType.ObtainGold_Percent:
                strBuf += string.Format("{0} +{1}%", Localization.Get("ObtainGold"), point);
                break;
            case GameDefine.eBuffType.ArmyAttackSpeed:
                strBuf += string.Format("{0} +{1}%", Localization.Get("ColleagueAttSpeed"), point);
                break;
            case GameDefine.eBuffType.AttackSpeed:
                strBuf += string.Format("{0} +{1}%", Localization.Get("AttackSpeed"), point);
                break;
        }
    }

    public static string GetDesc2(StaticData.iColleague data, int lv)
    {
        // Levels 0 and 1 both give the base value, and each level above 1 adds AttackPowerUP.
        // Level 3 shows AttackPower + 2 * AttackPowerUP.
        if (lv > 0)
        {
            --lv;
        }
        int point = data.AttackPower + lv * data.AttackPowerUP;

        return Localization.Get("AttackState", point);
    }

    public static string GetDesc1(StaticData.iColleague data, int lv)
    {
        string str = string.Empty;
        int point1 = data.Attribute1Point;
        int point2 = data.Attribute2Point;

        // This uses the same level offset as GetDesc2. With Attribute1Point 5, AtrributeUP1 2 and
        // level 4, the first buff reads 5 + 3 * 2 = 11.
        if (lv > 0)
        {
            --lv;
        }
        if (lv > 0)
        {
            point1 += lv * data.AtrributeUP1;
            point2 += lv * data.AtrributeUP2;
        }

        GetDescText(ref str, (GameDefine.eBuffType)data.BuffType1, point1);
        // A BuffType2 of 0 means there is no second buff. Otherwise the second buff is joined to
        // the first with a comma.
        if (data.BuffType2 > 0)
        {
            str += ", ";
            GetDescText(ref str, (GameDefine.eBuffType)data.BuffType2, point2);
        }

        return str;
    }
    //------------------------------------------------------------------
    void onBuySlotConfirm()
    {
        // Called from the confirmation box opened in onClickSlot, which set m_buyslotIndex after
        // checking the stone balance.
        GameDefine.Define._stoneCount.Int -= m_slotcost.At(m_buyslotIndex);
        // Integer Random.Range excludes the upper bound, so the slot gets a value from 1 to 99.
        // Any value above 0 marks the slot as bought.
        GameDefine.Define._armyslotbuy.SetAt(m_buyslotIndex, UnityEngine.Random.Range(1, 100));

        m_sprSlotCost[m_buyslotIndex].spriteName = "black";
        m_obSlotCost[m_buyslotIndex].SetActive(false);

        // Buying slot 2 puts slot 3 up for sale, as initializeHead would.
        if (m_buyslotIndex == 2)
        {
            m_btnSlot[3].SetActive(true);
            m_sprSlotCost[3].spriteName = "play_button_normal03";
            m_obSlotCost[3].SetActive(true);
        }

        UIPanelMain._isNeedLabelUpdate = true;
        GameDefine.Define.Instance.save_information();
    }

    void onClickSlot(GameObject go)
    {
        for (int i = 0; i < 4; i++)
        {
            if (m_btnSlot[i] == go)
            {
                if ( GameDefine.Define._armyslotbuy.At(i) > 0)
                {
                    return; // 이미 산건 무시
                }

                // The confirmation box defers the purchase to onBuySlotConfirm, and the remembered
                // index tells that callback which slot to buy.
                if (GameDefine.Define._stoneCount.Int >= m_slotcost.At( i ) )
                {
                    m_buyslotIndex = i;
                    UIPanelMessageBox p = GameRuns.Instance.GetPanel(GameRuns.ePanelType.MessageBox) as UIPanelMessageBox;
                    p.Show(UIPanelMessageBox.eType.TowButto, Localization.Get("OK"), Localization.Get("BuyArmySlotAsk", m_slotcost.At(i)), onBuySlotConfirm);
                }
                else
                {
                    GameRuns.Instance.ShowOneButtonMessagebox(Localization.Get("OK"), Localization.Get("NotEnoughStone"));
                }

                break;
            }
        }
    }

    /// <summary>
    /// Gives the same owned count as ResetSummonCost. It is used after a summon as the achievement
    /// progress value.
    /// </summary>
    int GetArmyCount()
    {
        int count = 0;
        for (int i = 0; i < GameDefine.Define._armyLv.GetSize(); i++)
        {
            if (GameDefine.Define._armyLv.At(i) > 0)
            {
                ++count;
            }
        }
        return count;
    }


    void onClickSummon(GameObject go)
    {
        // Collects the IDs of table colleagues whose level at ID-1 is not above 0.
        var notOwned = new List<int>();
        foreach (var db in StaticData.ColleagueData.Instance.GetArrColleague)
        {
            bool isOwned = false;
            for (int i = 0; i < GameDefine.Define._armyLv.GetSize(); i++)
            {
                if (GameDefine.Define._armyLv.At(i) > 0)
                {
                    if (db.ID == i + 1)
                    {
                        isOwned = true;
                        break;
                    }
                }
            }

            if (!isOwned)
            {
                notOwned.Add(db.ID);
            }
        }

        // When every colleague is owned, the click does nothing.
        if (notOwned.Count > 0)
        {
            // Picks uniformly among the unowned IDs; the integer upper bound is exclusive, so
            // every index can be chosen.
            int pick = Random.Range(0, notOwned.Count);
            int lv = 1;

            GameDefine.Define._armyLv.SetAt(notOwned[pick] - 1, lv);
            // GetSummonCost still uses the count from before this summon, so with 2 owned the
            // third colleague costs 200.
            GameDefine.Define._sealCount.Int -= GetSummonCost();
            GameDefine.Define.Instance.save_information();
            GameRuns.Instance.m_panelMain.CreateColleagueData(notOwned[pick]);
            GameRuns.Instance.play_wave("draw");

            AchievementManager.Instance.IncrementAchievement(Trollpants.CloudOnce.CloudIDs.AchievementIDs.colleagues2tocollect, GetArmyCount(), true);
        
            //------------------------------------------------------
            // 뽑았다.
            var p = GameRuns.Instance.GetPanel(GameRuns.ePanelType.SummonResult) as UIPanelSummonResult;
            p.Show(notOwned[pick]);

            // Recounts the owned colleagues for the next price, and resets m_lastSealNum so Update
            // re-checks the summon button.
            ResetSummonCost();
            m_lastSealNum = -1;
        }
    }

    void onClickUpgrade(GameObject go)
    {
        int lv = GameDefine.Define._armyLv.At(m_data.ID - 1);
        // Level 5 is the cap here. The price is indexed by current level minus one, so going from
        // 4 to 5 costs 600.
        if (lv < 5 && GameDefine.Define._sealCount.Int >= m_upgradecost.At(lv-1) )
        {
            GameRuns.Instance.play_wave("button_upgrade");
            GameDefine.Define._sealCount.Int -= m_upgradecost.At(lv - 1);
            GameDefine.Define._armyLv.SetAt(m_data.ID-1, lv+1);
            // Running initialize again refreshes the name, descriptions, price and MAX state for
            // the new level.
            initialize(m_data);
            GameDefine.Define.Instance.save_information();

            // Plays the level-up effect on the first spawned colleague with this ID.
            foreach (var obj in GameRuns.Instance.GetColleague)
            {
                if (obj.Idnr == m_data.ID)
                {
                    GameRuns.Instance.CreateLvUpEffect(obj.gameObject);
                    break;
                }
            }

            // 업적 - 한 군단만 5성으로 올린 숫자가 1(고급고용군단 업적 업데이트로 변경)
            int maxLvCount = 0;
            // Counts colleagues at level 5 or more, and reports that count as achievement progress
            // only when it is above 0.
            for (int i = 0; i < GameDefine.Define._armyLv.GetSize(); i++)
            {
                if (GameDefine.Define._armyLv.At(i) >= 5)
                {
                    ++maxLvCount;
                }
            }

            if (maxLvCount > 0)
            {
                AchievementManager.Instance.IncrementAchievement(Trollpants.CloudOnce.CloudIDs.AchievementIDs.Collect1colleaguesat5Lv, maxLvCount, true);
            }

            UIPanelMain._isNeedLabelUpdate = true;
        }
    }

    void onClickOutMember(GameObject go)
    {
        var db = StaticData.SkillData.Instance.GetArrSkill[m_data.ID - 1];
        // Makes the colleague's skill buff expire almost at once before the colleague leaves the
        // team.
        SkillManager.Instance.SetKeepTimeForced((GameDefine.eBuffType)db.BuffType, 0.01f);

        GameRuns.Instance.m_panelMain.TeamOutMember(m_data);
        
        // Spawned colleagues are matched by name: ID 4 matches an object whose name contains
        // Colleague03.
        string checkname = string.Format("Colleague{0:00}", m_data.ID - 1);

        for (int i = 0; i < GameRuns.Instance.GetColleague.Count; i++)
        {
            var army = GameRuns.Instance.GetColleague[i];
            if (army.name.Contains(checkname))
            {
                // The entry leaves the list before its object is destroyed, so the list never
                // holds a destroyed object. Only the first match is removed.
                GameRuns.Instance.GetColleague.RemoveAt( i );
                GameObject.DestroyImmediate(army.gameObject);
                break;
            }
        }

        m_btnGetMember.SetActive(true);
        m_btnOutMember.SetActive(!m_btnGetMember.activeSelf);
    }

    void onClickGetMember(GameObject go)
    {
        // Joining is refused while any spawned colleague has the ID that this one lists as HateID,
        // and the message names that colleague.
        foreach (var army in GameRuns.Instance.GetColleague)
        {
            var db = StaticData.ColleagueData.Instance.GetArrColleague[army.Idnr - 1];
            if (m_data.HateID == db.ID)
            {
                string name = Localization.Get(db.NameCode);
                GameRuns.Instance.ShowOneButtonMessagebox(Localization.Get("OK"), Localization.Get("ArmyHateMsg", name));
                return;
            }
        }

        // The buttons flip and the data is saved only when EmployMember reports success.
        if (GameRuns.Instance.m_panelMain.EmployMember(m_data))
        {
            m_btnGetMember.SetActive(false);
            m_btnOutMember.SetActive(!m_btnGetMember.activeSelf);
            GameDefine.Define.Instance.save_information();
        }
    }

    void onClickShowState(GameObject go)
    {
        var p = GameRuns.Instance.GetPanel( GameRuns.ePanelType.ColleagueState ) as UIPanelColleagueState;
        p.Show(m_data);
    }
}
