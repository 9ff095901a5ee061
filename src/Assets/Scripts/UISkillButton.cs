/*
 * One skill button: it shows either the clickable button, when both timers are zero, or a progress
 * bar with a remaining-time label. Slots 0-3 take their skill from the equipped colleague's id,
 * and m_skillIndex 4 is the action-skill button. SkillManager feeds it through initialize,
 * UpdateTimeProgress and UpdateTimeLabel, and a click goes to SkillManager.onClickSkill or
 * reserves the player's action skill.
 */
using UnityEngine;

public class UISkillButton : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_btnSkill = null;
	[SerializeField]
	private UIProgressBar m_progressBar = null;
	[SerializeField]
	private UILabel m_strRemainTime = null;

	[SerializeField]
	private int m_skillIndex = 0;

	[SerializeField]
	private UITexture	m_texButton = null;
	[SerializeField]
	private UITexture	m_texProgress = null;

	private StaticData.iSkill m_skillData;
	public StaticData.iSkill GetData
	{
		get { return m_skillData; }
	}

	// Use this for initialization
	void Awake () 
	{
		GameDefine.Define.Instance.AddClickEventListener( m_btnSkill, onClickSkill );
	}
	
	// 초기화
	void Start () 
	{
	}

	public void initialize( float keeptimer, float cooltimer, bool isUpdateTex = true )
	{
		// The button is clickable only when both timers are exactly zero, so any positive
		// remainder keeps the progress bar shown.
		m_btnSkill.SetActive( cooltimer == 0f && keeptimer == 0f );
		m_progressBar.gameObject.SetActive( !m_btnSkill.activeSelf );

		if( m_skillIndex < 4 )
		{
			int index = GameDefine.Define._armyslotidnr.At( m_skillIndex );
			// Id 0 marks an empty slot, so both the button and the bar are hidden.
			if( index == 0 )
			{
				m_btnSkill.SetActive( false );
				m_progressBar.gameObject.SetActive( false );
				return;
			}

			m_skillData = StaticData.SkillData.Instance.GetArrSkill[index-1];

			// 텍스쳐 그리기
			if( isUpdateTex )
			{
				Texture tex = m_skillData.GetIcon();
				m_texProgress.mainTexture = m_texButton.mainTexture = tex;
			}
			UpdateTimeProgress( keeptimer, cooltimer );
			UpdateTimeLabel( keeptimer, cooltimer );
		}
	}

	public void ChangeButtonEnable( int btnIndex, GPlayer.ePleyType state )
	{
		if( m_btnSkill.activeSelf )
		{
			// Button 4 is enabled only in the Battle state; the slot buttons follow isSkillCanRun.
			if( btnIndex >= 4 )
				GameDefine.Define.Instance.SetButtonEnable( m_btnSkill, GPlayer.Instance.currentState == GPlayer.ePleyType.Battle );
			else
				GameDefine.Define.Instance.SetButtonEnable( m_btnSkill, isSkillCanRun() );
		}
	}

	public void UpdateTimeLabel( float keeptimer, float cooltimer )
	{
		if( keeptimer > 0f )
		{
			// Yellow marks a running keep timer and white a cooldown; the blue-channel checks
			// switch the color only when it changes.
			if( m_strRemainTime.color.b >= 0.7f )
				m_strRemainTime.color = Color.yellow;
			
			// For example, 125.7 s gives minute 2 and second 5, shown as "02:05".
			int minute = (int)(keeptimer / 60f);
			int second = (int)(keeptimer - minute * 60);
			m_strRemainTime.text = string.Format("{0:00}:{1:00}", minute, second );
		}
		else
		{
			if( m_strRemainTime.color.b <= 0.3f )
				m_strRemainTime.color = Color.white;
			
			int minute = (int)(cooltimer / 60f);
			int second = (int)(cooltimer - minute * 60);
			m_strRemainTime.text = string.Format("{0:00}:{1:00}", minute, second );
		}
	}
	
	public float GetKeepTimeMax()
	{
		int index = GameDefine.Define._armyslotidnr.At( m_skillIndex );
		int lv = GPlayer.Instance.GetLastColleagueLv( index );
		// Skill data is in milliseconds and scales with the colleague's level; for example, (10000
		// + 4*500)/1000 = 12 s.
		return (m_skillData.KeepTime + lv * m_skillData.KeepTimeUp) / 1000f;
	}
	public float GetCoolTimeMax()
	{
		int index = GameDefine.Define._armyslotidnr.At( m_skillIndex );
		int lv = GPlayer.Instance.GetLastColleagueLv( index );
		return (m_skillData.CoolTime + lv * m_skillData.CoolTimeUp) / 1000f;
	}
	public void UpdateTimeProgress( float keeptimer, float cooltimer )
	{
		float keep = 0f;
		float cool = 0f;
		if( m_skillIndex < 4 )
		{
			keep = keeptimer / GetKeepTimeMax();
			cool = cooltimer / GetCoolTimeMax();
		}
		else
		{
			cool = cooltimer / 10f;
		}

		// Shows the keep fraction while keep time runs, otherwise the cooldown fraction, capped at
		// 1.
		float result = keeptimer > 0f ? keep : cool;		
		if ( result > 1f )
			result = 1f;
		
		m_progressBar.value = result;
	}

	private bool isSkillCanRun()
	{
		// These three buff types can run only while the player is in the Battle state.
		if( m_skillData.BuffType == (int)GameDefine.eBuffType.Avoid_Attack ||
		    m_skillData.BuffType == (int)GameDefine.eBuffType.EnemySwoon ||
		    m_skillData.BuffType == (int)GameDefine.eBuffType.EnemyAttackDown )
		{
			if( GPlayer.Instance.currentState != GPlayer.ePleyType.Battle )
				return false;
		}
		return true;
	}
	private void onClickSkill(GameObject go)
	{
		if( !isSkillCanRun() )
			return;

		// The bar is swapped in before SkillManager sets the timers, so the button cannot be
		// clicked twice.
		m_btnSkill.SetActive(false);
		m_progressBar.gameObject.SetActive( true );

		if( m_skillIndex < 4 )
		{
			SkillManager.Instance.onClickSkill( m_skillIndex );
		}
		else
		{
			// 다시 액션이 끝난 다음에 스킬을 실행하도록.
			GPlayer.Instance.m_isReservedActionSkill = true;
		}
	}
}
