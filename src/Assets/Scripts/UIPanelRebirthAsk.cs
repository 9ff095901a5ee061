/*
 * Asks the player to confirm a rebirth. The game stays paused while the panel is active. Show
 * displays the current stage and the seal count the rebirth yields, and enables super rebirth only
 * when enough stones are held. Both choices play a sound, set the player to idle and start the
 * main panel's BeginFadeRebirth coroutine with the chosen mode. Super rebirth first deducts its
 * stone cost.
 */
using UnityEngine;

public class UIPanelRebirthAsk : UIPanelBasic {

    [SerializeField] private GameObject m_btnCancel;
    [SerializeField] private GameObject m_btnSuperEvolution;
    [SerializeField] private GameObject m_btnEvolution;
    [SerializeField] private UILabel m_strCurrentFlow;
    [SerializeField] private UILabel m_strGetSealNum;
    [SerializeField] private UILabel m_strNeedStoneNumOfSuperEvolution;

    /// <summary>
    /// Stone price of super rebirth, fixed at 300. It feeds both the cost label and the enable
    /// check.
    /// </summary>
    private int m_superCost = 300;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnCancel         , this.onClickCancel);
        GameDefine.Define.Instance.AddClickEventListener(m_btnSuperEvolution , this.onClickSuperEvolution);
        GameDefine.Define.Instance.AddClickEventListener(m_btnEvolution      , this.onClickEvolutionOK);
    }

	void Start () {
	}
    void OnEnable()
    {
        GameRuns.Instance.SetGamePause(true);
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(true);
    }
    void OnDisable()
    {
        GameRuns.Instance.SetGamePause(false);
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(false);
    }
	public void Show(){
        // The displayed stage is one above the stored value: a stored 4 shows as 5.
        int lastStage = GameDefine.Define._stage.Int+1;

        // 명찰에 기입되어진 단계 표시: 현재 단계
        int lastRebirthSealCount = GPlayer.Instance.GetLastRebirthSealCount();

        // 스톤 부족시 초월 환생이 불가능
        m_strNeedStoneNumOfSuperEvolution.text = "x" + m_superCost;

        //레벨 텍스트 표시
        m_strCurrentFlow.text = Localization.Get("CurrentFlow", lastStage);

        //명찰에 기입되어진 인침 수 표시
        m_strGetSealNum.text = Localization.Get("GetSeal", lastRebirthSealCount);

        // The super button is enabled only when the stones cover the cost: 299 stones disables it
        // and 300 enables it. The state is set only when Show runs.
        GameDefine.Define.Instance.SetButtonEnable(m_btnSuperEvolution, GameDefine.Define._stoneCount.Int >= m_superCost);
    }

	#region callback

    private void onClickCancel(GameObject go) {
        OnOut();
    }

    private void EvolutionBegin(bool isSuper)
    {
        // 사운드 추가
        GameRuns.Instance.play_wave("inherit", false);

        GPlayer player = GPlayer.Instance;
        player.SetAnimDirectly( GPlayer.ePleyType.None, player.GetAnimString("idle") );

        UIPanelMain panelMain = GameRuns.Instance.m_panelMain;
        // All coroutines on the main panel are stopped before the rebirth one starts, so no
        // earlier routine runs alongside it. The name-based StartCoroutine passes isSuper as its
        // single argument.
        panelMain.StopAllCoroutines();
        panelMain.StartCoroutine("BeginFadeRebirth", isSuper);
    }

    private void onClickSuperEvolution(GameObject go) {
        // Stones are deducted here, before EvolutionBegin. The enable check in Show decides
        // whether this button can be clicked.
        GameDefine.Define._stoneCount.Int -= m_superCost;
        EvolutionBegin(true);
        OnOut();
    }
    private void onClickEvolutionOK(GameObject go) {
        EvolutionBegin(false);
        OnOut();
    }



    #endregion
}
