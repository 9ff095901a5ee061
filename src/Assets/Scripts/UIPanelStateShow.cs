/*
 * Shows the player's stats. Show reads the final values from GPlayer and writes them into one
 * localized label per stat. The exit button closes the panel.
 */
using UnityEngine;

public class UIPanelStateShow : UIPanelBasic {
    [SerializeField] private GameObject m_btnExit;
    [SerializeField] private UILabel m_strName;
    [SerializeField] private UILabel m_strAttPoint;
    [SerializeField] private UILabel m_strHPPoint;
    [SerializeField] private UILabel m_strAttSpeed;
    [SerializeField] private UILabel m_strCriPercent;
    [SerializeField] private UILabel m_strCriDamage;
    [SerializeField] private UILabel m_strAutoHPRegen;
    [SerializeField] private UILabel m_strAVoidPercent;

    void Awake()
    {
        GameDefine.Define.Instance.AddClickEventListener(m_btnExit, this.onClickExit);
    }

	void Start () {
	}

	public void Show(){
        GPlayer data = GPlayer.Instance;
        // Ability level 0 shows the plain title. Any other level shows PlayerName with the level
        // plus one, so level 2 displays 3.
        m_strName.text = GameDefine.Define._abilityLv.At(0)== 0 ? Localization.Get("Title") : Localization.Get("PlayerName", (GameDefine.Define._abilityLv.At(0)+1));

        // Critical damage is scaled by 100 and truncated, so 1.5 becomes 150. Attack speed is
        // truncated to an int before the % sign. Critical chance keeps two decimals through F2.
        int criMultiPercent = (int)(data.GetLastCriticalDamagePoint() * 100);
        int attSpeedPercent = (int)(data.GetLastAttackSpeed(true));

        m_strAttPoint.text      = Localization.Get("AttackPower") + ": " + data.GetLastAttackPoint(false);
        m_strHPPoint.text       = Localization.Get("HealthPoint") + ": " + data.GetLastHealthPoint();
        m_strAttSpeed.text      = Localization.Get("AttackSpeed") + ": " + attSpeedPercent.ToString() + "%";
        m_strCriPercent.text    = Localization.Get("CriticalPoint") + ": " + data.GetLastCriticalPoint().ToString("F2") + "%";
        m_strCriDamage.text     = Localization.Get("CriticalPower") + ": " + criMultiPercent.ToString() + "%";
        m_strAutoHPRegen.text   = Localization.Get("AutoRegen") + ": " + data.GetLastHealthRestorePoint();
        m_strAVoidPercent.text  = Localization.Get("AvoidPoint") + ": " + data.GetLastAVoidPoint() + "%";
	}

	#region callback

    private void onClickExit(GameObject go) {
        OnOut();
    }

    #endregion
}
