/*
 * Shows a quest dialog. Show fills in the description, condition, issuer, reward and portrait from
 * the quest table entry at the given index, then opens the panel. The eType chooses between a
 * single OK button and an Accept/Refuse pair. Only Accept changes state: it creates mission data
 * on the main panel for the stored index. Enabling and disabling the panel toggle the main panel's
 * 3D effect.
 */
using UnityEngine;

public class UIPanelQuestComfirm : UIPanelBasic {

    public enum eType {
        Ask,
        Confirm,
    }

    [SerializeField] private GameObject m_btnOK;
    [SerializeField] private GameObject m_btnAccept;
    [SerializeField] private GameObject m_btnRefuse;
    [SerializeField] private UILabel m_strContents;
    [SerializeField] private UILabel m_strCondition;
    [SerializeField] private UILabel m_strPrize;
    [SerializeField] private UILabel m_strOrderWho;
    [SerializeField] private UISprite m_sprIcon;
    [SerializeField] private UITexture m_portrait;

    /// <summary>
    /// Index into QuestData's quest array. Show sets it and onClickAccept reads it.
    /// </summary>
    private int m_missionIdnr = 0;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnOK,        this.onClickOK);
        GameDefine.Define.Instance.AddClickEventListener(m_btnAccept,    this.onClickAccept);
        GameDefine.Define.Instance.AddClickEventListener(m_btnRefuse,    this.onClickRefuse);
    }

    void OnEnable() {
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(true);
    }

    void OnDisable() {
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(false);
    }

	void Start () {
	}

    public void Show(eType type, int mission)
    {
        m_missionIdnr = mission;

        // Confirm shows only OK, while Ask shows Accept and Refuse.
        m_btnOK.SetActive(type       == eType.Confirm);
        m_btnAccept.SetActive(type   == eType.Ask);
        m_btnRefuse.SetActive(type   == eType.Ask);

        StaticData.iQuest quest = StaticData.QuestData.Instance.GetArrQuest[mission];

        m_strContents.text  = Localization.Get(quest.Desc);
        m_strCondition.text = Localization.Get(quest.CompleteDesc);
        m_strOrderWho.text  = Localization.Get(quest.OrderCode);
        
        // RewardType 0 is gold scaled by the player's quest gold bonus, with fractions truncated:
        // RewardNum 100 and a bonus of 0.25 give 100 + (int)25 = 125. Type 1 shows a name instead
        // of a count, and types 2 and 3 show RewardNum as is. Any other type keeps the icon and
        // text from the previous Show.
        if(quest.RewardType == 0)
        {
            int gold = quest.RewardNum.Int;
            float plusGold = GPlayer.Instance.GetLastQuestRewardGoldIncrease();
            if(plusGold > 0)
            {
                gold += (int)(gold*plusGold);
            }
            m_sprIcon.spriteName     = "item_gold";
            m_strPrize.text          = "x" + gold;
        }
        else if(quest.RewardType == 1)
        {
            m_sprIcon.spriteName     = "item_soul";
            m_strPrize.text          = "x" + Localization.Get("RewardGachaName");
        }
        else if(quest.RewardType == 2)
        {
            m_sprIcon.spriteName     = "item_holystone";
            m_strPrize.text          = "x" + quest.RewardNum.Int;
        }
        else if(quest.RewardType == 3)
        {
            m_sprIcon.spriteName     = "item_seal";
            m_strPrize.text          = "x" + quest.RewardNum.Int;
        }

        // Called after spriteName is set, so the icon resizes to the new sprite.
        m_sprIcon.MakePixelPerfect();

        m_portrait.mainTexture   = quest.GetIcon();

        // The panel opens only after all its content has been filled in.
        OnIn();
    }

	#region callback

    private void onClickOK(GameObject go) {
        OnOut();
    }

    private void onClickAccept(GameObject go) {
        GameRuns.Instance.m_panelMain.CreateMissionData(m_missionIdnr, true);
        OnOut();
    }

    private void onClickRefuse(GameObject go) {
        OnOut();
    }

    #endregion
}
