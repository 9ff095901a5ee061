/*
 * One quest row: it looks up a quest record by id, shows its icon, title and progress, and
 * switches between the give-up, show and complete buttons. FixedUpdate polls the mission progress
 * every 0.05 s and reruns initialize whenever it changes. Completing pays the reward according to
 * RewardType, then either advances the main quest or removes the mission. It then recounts the
 * finished quests in the current list to toggle the quest notice.
 */
using UnityEngine;
using System;
using StaticData;


public class UIPanelContentQuest : MonoBehaviour
{
	[SerializeField] UITexture  m_texPortrait;
    [SerializeField] UnityEngine.GameObject m_btnGiveUp;
    [SerializeField] UnityEngine.GameObject m_btnShow;
    [SerializeField] UnityEngine.GameObject m_btnComplete;
    [SerializeField] UILabel m_strTitle;
    [SerializeField] UILabel m_strProgress;
    [SerializeField] UILabel m_strCompletePrize;
    [SerializeField] UISprite m_sprCompleteIcon;

    /// <summary>
    /// m_idnr is the quest id used as the key into QuestData, and m_lastProgress holds the progress
    /// read by the last initialize.
    /// </summary>
    int m_idnr;
    int m_lastProgress;
    float m_timerObserve;
    StaticData.iQuest m_data;

    public StaticData.iQuest GetData { get { return m_data; } } 
	public int Idnr { get { return m_idnr; } } 

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnGiveUp, onClickGiveUp);
        GameDefine.Define.Instance.AddClickEventListener(m_btnShow, onClickShow);
        GameDefine.Define.Instance.AddClickEventListener(m_btnComplete, onClickComplete);
    }

	void Start() { } 

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this timer advances per
        // physics step.
        m_timerObserve += Time.deltaTime;
		if(m_timerObserve > 0.05f)
		{
            m_timerObserve = 0.0f;

            int progress = GameRuns.Instance.m_panelMain.GetMissionProgress(m_idnr);
            if (progress != m_lastProgress)
                initialize(m_idnr);
        }
    }

    public bool isCompleteMission()
    {
        // Complete once progress reaches TypeNum, for example 5 of 5.
        return m_lastProgress >= m_data.TypeNum ? true : false;
	}

    public void initialize()
    {
        initialize(m_idnr);
    }

	public void initialize(int idnr)
    {
        m_idnr = idnr;
        m_data = StaticData.QuestData.Instance.GetArrQuest[idnr];

        // RewardType 0, 2 and 3 set the gold, holy stone and seal sprites, while 1 leaves the
        // sprite unchanged.
        if (m_data.RewardType == 0)
        {
            m_sprCompleteIcon.spriteName = "item_gold";
            m_sprCompleteIcon.MakePixelPerfect();
        }
        else if (m_data.RewardType == 1)
        {
        }
        else if (m_data.RewardType == 2)
        {
            m_sprCompleteIcon.spriteName = "item_holystone";
            m_sprCompleteIcon.MakePixelPerfect();
        }
        else if (m_data.RewardType == 3)
        {
            m_sprCompleteIcon.spriteName = "item_seal";
            m_sprCompleteIcon.MakePixelPerfect();
        }

        m_lastProgress = GameRuns.Instance.m_panelMain.GetMissionProgress(idnr);

        bool isComplete = isCompleteMission();

        if (isComplete)
        {
            // The bonus is a fraction applied to gold only. Example: reward 10 with add 0.25 gives
            // 10 + 2 (2.5 truncated), which is 12.
            float add = GPlayer.Instance.GetLastQuestRewardGoldIncrease();
            int reward = m_data.RewardNum.Int;
            if (add > 0 && m_data.RewardType == 0)
            {
                reward += (int)(reward * add);
            }
            m_strCompletePrize.text = "x" + reward;

            // This turns the notice on, and only the recount in onClickComplete turns it off.
            UIPanelForeground.Instance.obNoticQuest.SetActive(true);
        }

        m_texPortrait.mainTexture = m_data.GetIcon();
        m_strTitle.text = Localization.Get(m_data.Name);
        m_strProgress.text = Localization.Get(m_data.CompleteDesc) + String.Format("({0}/{1})", m_lastProgress, m_data.TypeNum);

        m_btnComplete.SetActive(isComplete);
        // Give-up is hidden for completed quests and for main quests, and Show is hidden once the
        // quest is complete.
        m_btnGiveUp.SetActive(!m_btnComplete.activeSelf && !m_data.IsMainQuest);
        m_btnShow.SetActive(!m_btnComplete.activeSelf);
    }

    public void UpdateData()
    {
        // Reloads by the record's ID rather than by m_idnr.
        initialize(m_data.ID);
    }

    void onClickGiveUp(GameObject go)
    {
        string missionName = Localization.Get(m_data.Name);
        string message = Localization.Get("GiveUpQuestAsk", missionName);
        UIPanelMessageBox pmsgbox = GameRuns.Instance.GetPanel(GameRuns.ePanelType.MessageBox) as UIPanelMessageBox;
        // The mission is removed only if the dialog confirms, through onGiveupQuestCallback.
        pmsgbox.Show(UIPanelMessageBox.eType.TowButto, Localization.Get("OK"), message, onGiveupQuestCallback);
    }

    void onGiveupQuestCallback()
    {
        GameRuns.Instance.m_panelMain.RemoveMission(m_data.ID);
    }

    void onClickShow(GameObject go)
    {
        UIPanelQuestComfirm pquest = GameRuns.Instance.GetPanel(GameRuns.ePanelType.QuestConfirm) as UIPanelQuestComfirm;
        pquest.Show(UIPanelQuestComfirm.eType.Confirm, m_data.ID);
    }

    void onClickComplete(GameObject go)
    {
        GameRuns.Instance.play_wave("quest_coin", false);

        UIPanelMain mainPanel = GameRuns.Instance.m_panelMain;

        if (m_data.RewardType == 0)
        {
            // Gold is the coin value at the mission's clear stage times the boosted count. If no
            // current mission matches the id, no gold is paid.
            foreach (GameDefine.iMission mission in mainPanel.CurrentQuest)
            {
                if (mission.idnr == m_data.ID)
                {
                    int cnt = m_data.RewardNum.Int;                 
                    float add = GPlayer.Instance.GetLastQuestRewardGoldIncrease();
                    if (add > 0)
                    {
                        cnt += (int)(cnt * add);
                    }
                    long gold = GameRuns.Instance.GetCoinValue(mission.clearstage) * cnt;
                    GameDefine.Define.Instance.AddCoin(gold);
                    break;
                }
            }
        }
        else if (m_data.RewardType == 1)
        {
        }
        else if (m_data.RewardType == 2)
        {
            GameDefine.Define._stoneCount.Int += m_data.RewardNum.Int;
        }
        else if (m_data.RewardType == 3)
        {
            GameDefine.Define._sealCount.Int += m_data.RewardNum.Int;
        }

        // Main quests with an ID below 5 advance in place by passing this row; every other quest
        // is removed.
        if (m_data.IsMainQuest && m_data.ID < 5)
        {
            mainPanel.NextMainMission(this);
        }
        else
        {
            mainPanel.RemoveMission(m_data.ID);
        }

        UIPanelMain._isNeedLabelUpdate = true;
        int completedCount = 0;
        // Ids missing from the quest table are skipped, and the notice stays on if any remaining
        // mission is finished.
        foreach (GameDefine.iMission mission in GameRuns.Instance.m_panelMain.CurrentQuest)
        {
            if (StaticData.QuestData.Instance.GetArrQuest.ContainsKey(mission.idnr))
            {
                if (mission.progress >= StaticData.QuestData.Instance.GetArrQuest[mission.idnr].TypeNum)
                {
                    completedCount++;
                }
            }
        }
        UIPanelForeground.Instance.obNoticQuest.SetActive(completedCount > 0);
    }
}
