/*
 * Asks the player for a review. Show pauses the game, and OnDisable resumes it. OK opens the
 * review page and sets a flag. The next application focus event then grants 50 stones, marks the
 * review as done, saves, and closes the panel after half a second.
 */
using UnityEngine;

public class UIPanelReviewAsk : UIPanelBasic {
    
    [SerializeField] private GameObject m_btnCancel;
    [SerializeField] private GameObject m_BtnOK;

    private bool m_isReviewClick = false;

    /// <summary>
    /// The focused value is not checked, so the first focus change in either direction after OK
    /// grants the reward. The flag is cleared first, which limits it to one grant per OK click.
    /// </summary>
    public void OnApplicationFocus(bool focused)
    {
        if(m_isReviewClick)
        {
            m_isReviewClick = false;
            GameDefine.Define._isReviewed.Int = 1;
            GameDefine.Define._stoneCount.Int += 50;

            GameDefine.Define.Instance.save_information();
            UIPanelMain._isNeedLabelUpdate = true;
            Invoke("OnOut", 0.5f);
        }
    }

	void Awake () {
        GameDefine.Define.Instance.AddClickEventListener(m_btnCancel,    this.onClickExit);
        GameDefine.Define.Instance.AddClickEventListener(m_BtnOK,    this.onClickOK);
	}

	void Start () {
	}

    void OnDisable() {
        GameRuns.Instance.SetGamePause(false);
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(false);
    }

	public void Show() {
        GameRuns.Instance.SetGamePause(true);
        GameRuns.Instance.m_panelMain.SetEffect3DEnable(true);
	}

	#region callback

    private void onClickOK(GameObject go) {
        m_isReviewClick = true;
        GameDefine.Define.Instance.ConnectReviewPage();
    }

    private void onClickExit(GameObject go) {
        OnOut();
    }

    #endregion
}
