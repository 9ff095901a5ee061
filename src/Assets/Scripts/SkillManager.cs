/*
 * Tracks a duration ("keep") timer and a cooldown timer for each of 30 skill ids, counts them down
 * every frame, and drives the five skill buttons on the main panel from them. A click on a button
 * reaches onClickSkill through UISkillButton, which starts the timers, spawns the skill's effects
 * and runs the colleague's skill. Update then decrements the timers, refreshes the matching button
 * and saves when any timer reaches zero. On pause the current time goes to PlayerPrefs, and on
 * resume the time spent away is subtracted once in the next Update. The timer arrays are saved and
 * restored as JSON arrays, and other code asks about active buffs through isRunSkill and
 * GetSkillBufPercent.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


public class SkillManager : MonoBehaviour
{
	private static SkillManager m_instance;
	/// <summary>
	/// Lazily creates a GameObject that hosts the component on first access, so this getter never
	/// returns null; DontDestroyOnLoad keeps the timers alive across scene loads.
	/// </summary>
	public static SkillManager Instance
	{
		get 
		{ 
			if( m_instance == null )
			{
				GameObject ob = new GameObject("SkillManager");
				m_instance = ob.AddComponent< SkillManager >();
				GameObject.DontDestroyOnLoad(ob);
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Stopped and cleared when an EnemySwoon skill's button is reset in RemoveSkillObject.
	/// </summary>
	private AudioClip	m_skill01Clip = null;
	/// <summary>
	/// Set when the app resumes, so that ApplyLeaveTime runs in the next unpaused Update rather
	/// than inside the pause callback.
	/// </summary>
	private bool		m_isNeedUpdate = false;
	private const int MAX_SCOUNT = 30;
	/// <summary>
	/// Both arrays are indexed by skill id, the value returned by _armyslotidnr.At, and hold
	/// seconds; any value above zero means running. Skill data is read at id-1, so index 0 is never
	/// a real skill. Index 29 belongs to the fifth, action-skill button.
	/// </summary>
	private float[]		m_timer_keep = new float[ MAX_SCOUNT ];
	private float[]		m_timer_cool = new float[ MAX_SCOUNT ];

	private void OnApplicationPause(bool paused) 
	{
		if( paused )
		{
			// Stores the pause moment as a DateTime binary value in a string; ApplyLeaveTime
			// parses it back.
			PlayerPrefs.SetString("CggI_tXHmwoQAhBI", System.DateTime.Now.ToBinary().ToString() );
			for( int i = 0; i < MAX_SCOUNT; ++i )
			{
				// Saves only when at least one timer is running; the break keeps it to a single
				// save.
				if( m_timer_keep[i] > 0f || m_timer_cool[i] > 0f )
				{
					GameDefine.Define.Instance.save_information_skilltime();
					break;
				}
			}
		}
		else
		{
			m_isNeedUpdate = true;
		}
	}
	
	private void Awake() 
	{
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	private int[] m_slotIndexer = new int[4];
	/// <summary>
	/// Pushes the current timers into the four slot buttons, using each slot's skill id as the
	/// array index, then shows the fifth button and feeds it index 29.
	/// </summary>
	public void initialize()
	{
		int index = 0;
		UIPanelMain panel = GameRuns.Instance.m_panelMain;
		for( int i = 0; i < 4; ++i )
		{
			index = GameDefine.Define._armyslotidnr.At( i );
			panel.m_obSkill[i].initialize( m_timer_keep[index], m_timer_cool[index] );
		}
		index = 29;
		panel.m_obSkill[4].gameObject.SetActive(true);
		panel.m_obSkill[4].initialize( m_timer_keep[index], m_timer_cool[index] );
	}

	/// <summary>
	/// Sets running timers to 0.01 rather than 0, so the next Update still sees them running and
	/// takes the normal expiry path: button reset, RemoveSkillObject and save.
	/// </summary>
	public void EmptyTime()
	{
		for( int i = 0; i < MAX_SCOUNT; ++i )
		{
			if( m_timer_keep[i] > 0f )
				m_timer_keep[i] = 0.01f;
			if( m_timer_cool[i] > 0f )
				m_timer_cool[i] = 0.01f;
		}
	}

	/// <summary>
	/// Looks only at the four equipped slots. index &gt; 0 skips empty slots.
	/// </summary>
	public bool isRunSkill( GameDefine.eBuffType type )
	{
		for( int i=0; i<4; ++i )
		{
			int index = GameDefine.Define._armyslotidnr.At( i );
			if( index > 0 && m_timer_keep[index] > 0f )
			{
				if( StaticData.SkillData.Instance.GetArrSkill[index-1].BuffType == (int)type )
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns 1 when no running equipped skill has this buff type. Otherwise it uses the first
	/// match and returns (NormalPoint + UpgradePoint*lv)*0.01. For example, 20 + 5*2 gives 0.3.
	/// </summary>
	public float GetSkillBufPercent( GameDefine.eBuffType type )
	{
		float result = 1f;
		for( int i=0; i<4; ++i )
		{
			int index = GameDefine.Define._armyslotidnr.At( i );
			if( index > 0 && m_timer_keep[index] > 0f )
			{
				StaticData.iSkill skill = StaticData.SkillData.Instance.GetArrSkill[index-1];
				if( skill.BuffType == (int)type )
				{
					int lv = GPlayer.Instance.GetLastColleagueLv( index );
					result = (skill.NormalPoint + skill.UpgradePoint * lv) * 0.01f;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Subtracts the seconds since the stored pause time from every running timer. A timer that
	/// passes zero is clamped to 0.01 so that Update finishes it; for example, keep 50 with 120 s
	/// away gives -70, then 0.01. The key is deleted so the same gap is never applied twice.
	/// </summary>
	private void ApplyLeaveTime()
	{
		if( PlayerPrefs.HasKey( "CggI_tXHmwoQAhBI" ) )
		{
			System.TimeSpan Span = GameDefine.Define.Instance.DeltaTime( System.Int64.Parse( PlayerPrefs.GetString("CggI_tXHmwoQAhBI") ),
				                                                        System.DateTime.Now.ToBinary() );
			float delta = (float)Span.TotalSeconds;
			for( int i=0; i<MAX_SCOUNT; ++i )
			{
				if( m_timer_keep[i] > 0f )
				{
					m_timer_keep[i] -= delta;
					if( m_timer_keep[i] <= 0f )
						m_timer_keep[i] = 0.01f;
				}

				if( m_timer_cool[i] > 0f )
				{
					m_timer_cool[i] -= delta;
					if( m_timer_cool[i] <= 0f )
						m_timer_cool[i] = 0.01f;
				}
			}

			PlayerPrefs.DeleteKey("CggI_tXHmwoQAhBI");
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// While paused, or before GameRuns exists, timers do not advance.
		if( GameDefine.Define._isPause || GameRuns.Instance == null )
			return;

		if( m_isNeedUpdate )
		{
			m_isNeedUpdate = false;
			ApplyLeaveTime();
		}

		UIPanelMain panel = GameRuns.Instance.m_panelMain;
		// Slot ids are read fresh every frame, so the button mapping below follows the current
		// slots.
		for( int i = 0; i < 4; ++ i )
		{
			m_slotIndexer[i] = GameDefine.Define._armyslotidnr.At( i );
		}

		bool isSaveData = false;
		// keeptimer
		for( int index = 0; index < MAX_SCOUNT; ++ index )
		{
			// Maps the timer index to a button: slot ids go to buttons 0-3, index 29 to button 4,
			// and any other index to -1. Timers with -1 still count down but have no UI.
			int uiIndex = -1;
			if( index == m_slotIndexer[0] )
				uiIndex = 0;
			else if( index == m_slotIndexer[1] )
				uiIndex = 1;
			else if( index == m_slotIndexer[2] )
				uiIndex = 2;
			else if( index == m_slotIndexer[3] )
				uiIndex = 3;
			else if( index == 29 )
				uiIndex = 4;

			if( m_timer_keep[index] > 0f )
			{
				// Keeps the whole seconds from before the decrement, so the label is rewritten
				// only when they change; 12.9 to 12.88 is skipped, but 12.01 to 11.99 updates it.
				int prev_value = (int)m_timer_keep[index];
				m_timer_keep[index] -= Time.deltaTime;
				if( uiIndex > -1 )
				{
					panel.m_obSkill[uiIndex].UpdateTimeProgress( m_timer_keep[index], 0f );
					if( prev_value != (int)m_timer_keep[index] )
						panel.m_obSkill[uiIndex].UpdateTimeLabel( m_timer_keep[index], 0f );
				}
				// On expiry the timer is zeroed and the button is re-initialized without reloading
				// its texture, and RemoveSkillObject ends the skill's lingering effects.
				if( m_timer_keep[index] <= 0f )
				{
					isSaveData = true;
					m_timer_keep[index] = 0f;
					if( uiIndex > -1 )
					{
						panel.m_obSkill[uiIndex].initialize( m_timer_keep[index], m_timer_cool[index], false );
						RemoveSkillObject( uiIndex );
					}
				}
			}

			
			if( m_timer_cool[index] > 0f )
			{
				int prev_value = (int)m_timer_cool[index];
				m_timer_cool[index] -= Time.deltaTime;
				if( uiIndex > -1 )
				{
					panel.m_obSkill[uiIndex].UpdateTimeProgress( 0f, m_timer_cool[index] );
					// The cooldown label is written only when no keep time is running, because the
					// keep countdown takes the label first.
					if( prev_value != (int)m_timer_cool[index] &&
					   m_timer_keep[index] <= 0f)
						panel.m_obSkill[uiIndex].UpdateTimeLabel( 0f, m_timer_cool[index] );
				}
				// When the cooldown ends, the button becomes clickable again, enabled or disabled
				// according to the player's current state.
				if( m_timer_cool[index] <= 0f )
				{
					isSaveData = true;
					m_timer_cool[index] = 0f;
					if( uiIndex > -1 )
					{
						panel.m_obSkill[uiIndex].initialize( 0f, m_timer_cool[index], false );
						GameRuns.Instance.m_panelMain.m_obSkill[uiIndex].ChangeButtonEnable( uiIndex, GPlayer.Instance.currentState );
					}
				}
			}
		}
		// Saves at most once per frame, however many timers expired.
		if( isSaveData )
			GameDefine.Define.Instance.save_information_skilltime();
	}

	// 원샷 애니매이션 끝나는 핸들러
	private void didEndOnceAnimation( string strName )
	{
		// Runs when the EnemyHealth_Percent effect animation ends. Damage is a percent of the
		// enemy's max HP, using skill data at index 1 and colleague 2's level; for example, 10000
		// max HP at a 0.15 ratio deals 1500.
		if( strName.Contains("Army01skill") )	// 공격력
		{
			GEnemy enemy = GEnemy.Instance;
			if( enemy != null && enemy.healthPoint > 0)
			{
				int lv = GPlayer.Instance.GetLastColleagueLv( 2 );
				StaticData.iSkill skill = StaticData.SkillData.Instance.GetArrSkill[1];
				float attRatio = (skill.NormalPoint + skill.UpgradePoint * lv) * 0.01f;
				long dmg = ((long)(enemy.maxHealthPoint * attRatio));
				enemy.SetDamage( dmg, true );
				UIPanelEffect.Instance.CreateDamageFont00( dmg );
			}

			if( GameDefine.Define._enablequality && GEnemy.Instance != null )
				GameRuns.Instance.CreateGameObject( "Prefabs/Army01SkillEft", new Vector3(2f, 1.04f, 0f), Vector3.one );
		}
	}

	// 스킬 버튼 클릭.
	private void CreateSkillObject( GColleague army )
	{
		GameRuns gr = GameRuns.Instance;
		// Picks visuals, sounds and immediate effects by the skill's buff type; skill data sits at
		// Idnr-1.
		StaticData.iSkill skill = StaticData.SkillData.Instance.GetArrSkill[army.Idnr - 1];

		switch( (GameDefine.eBuffType)skill.BuffType )
		{
		case GameDefine.eBuffType.EnemyHealth_Percent:
		{
			Vector3 temp = GEnemy.Instance.GetPosition();
			temp.y += gr.GetEnemyRect.height * 0.5f;
			GameRuns.Instance.play_wave("skill_army01", false);
			GameObject skilleff = gr.CreateGameObject( "Prefabs/Army01skill", temp, Vector3.one );
			OnceAnimation onceAnimator = skilleff.GetComponent<OnceAnimation>();
			if( onceAnimator != null )
				onceAnimator.onEndAnimation = new OnceAnimation.onAnimationDelegate(didEndOnceAnimation);
			}
			break;
		case GameDefine.eBuffType.DamageBuff:
			if( GameDefine.Define._enablequality )
				GameRuns.Instance.CreateGameObject( "Prefabs/BuffEft", GPlayer.Instance.GetPosition(), Vector3.one );
			break;
		case GameDefine.eBuffType.Critical_Percent:
		case GameDefine.eBuffType.Critical_Damage:
		case GameDefine.eBuffType.Avoid_Percent:
		case GameDefine.eBuffType.AttackSpeed:
		case GameDefine.eBuffType.FinalDamageIncrease:
			if( GameDefine.Define._enablequality )
				GameRuns.Instance.CreateGameObject( "Prefabs/BuffEft", GPlayer.Instance.GetPosition(), Vector3.one );
			break;
		case GameDefine.eBuffType.ArmyAttackSpeed:
			foreach( GColleague army1 in GameRuns.Instance.GetColleague )
			{
				GameRuns.Instance.CreateGameObject( "Prefabs/BuffEft", army1.transform.localPosition, new Vector3(0.7f,0.7f,0.7f) );
			}
			break;
		case GameDefine.eBuffType.ArmySelfAttackSpeed:
			GameRuns.Instance.CreateGameObject( "Prefabs/BuffEft", army.transform.localPosition, new Vector3(0.7f,0.7f,0.7f) );
			break;
		case GameDefine.eBuffType.EnemyAttackDown:
			break;
		case GameDefine.eBuffType.Health_Percent:
		{
			Vector3 temp = GPlayer.Instance.GetPosition();
			temp.y += 60f;
			GameRuns.Instance.play_wave("skill_army04", false);
			GameObject skilleff = gr.CreateGameObject( "Prefabs/Army04skill", temp, Vector3.one );
			OnceAnimation onceAnimator = skilleff.GetComponent<OnceAnimation>();
			if( onceAnimator != null )
				onceAnimator.m_obFollowObject = GPlayer.Instance.gameObject;
			// Adds the gap between the boosted health (GetLastHealthPoint) and the base
			// maxHealthPoint to current health; RemoveSkillObject clamps it back when the skill
			// ends.
			long addHp = GPlayer.Instance.GetLastHealthPoint() - GPlayer.Instance.maxHealthPoint;
			GPlayer.Instance.healthPoint += addHp;
			gr.m_panelMain.SetLabelUpdate();
		}
			break;
		case GameDefine.eBuffType.EnemySwoon:
		{
			Vector3 temp = GEnemy.Instance.GetHeadPosition();
			temp.x -= 80f;
			temp.y -= 30f;
			GameObject skilleff = gr.CreateGameObject( "Prefabs/Army11skill", temp, Vector3.one );
			OnceAnimation onceAnimator = skilleff.GetComponent<OnceAnimation>();
			if( onceAnimator != null )
			{
				// The event callback deals the damage mid-animation, and the end callback attaches
				// a lingering effect to the enemy, which RemoveSkillObject destroys.
				onceAnimator.onEventAnimation = new OnceAnimation.onAnimationDelegate(onEnemySwoonAnimation);
				onceAnimator.onEndAnimation = new OnceAnimation.onAnimationDelegate(onEnemySwoonAnimationEnd);
			}
		}
			break;
		}
	}

	/// <summary>
	/// Damage is the player's attack times GetSkillBufPercent(EnemySwoon). The skill's keep timer
	/// was set in onClickSkill before the effect was spawned, so the lookup finds it running.
	/// </summary>
	private void onEnemySwoonAnimation(string strName)
	{
		GameRuns.Instance.m_cameraShake.PlayObjectShake( GPlayer.Instance.GetMainCamera, GPlayer.Instance.GetLayerCamera0, 2);

		GEnemy enemy = GEnemy.Instance;
		if( enemy != null && enemy.healthPoint > 0)
		{
			float attRatio = GetSkillBufPercent( GameDefine.eBuffType.EnemySwoon );
			long dmg = ((long)(GPlayer.Instance.GetLastAttackPoint(false) * attRatio));
			enemy.SetDamage( dmg, false );
			UIPanelEffect.Instance.CreateDamageFont00( dmg );
		}
		GameRuns.Instance.play_wave("skill_army11", false);
	}

	private void onEnemySwoonAnimationEnd(string strName)
	{
		if( GEnemy.Instance != null )
		{
			Vector3 temp = GEnemy.Instance.GetHeadPosition();
			temp.x -= 30f;
			temp.y += 10f;
			GEnemy.Instance.m_obEffet = GameRuns.Instance.CreateGameObject( "Prefabs/Army11skill01", temp, Vector3.one);
		}
	}

	// 방패
	public void SetKeepTimeForced( GameDefine.eBuffType type, float forcedTime )
	{
		for( int i=0; i<4; ++i )
		{
			int index = GameDefine.Define._armyslotidnr.At( i );
			if( index > 0 && m_timer_keep[index] > 0f )
			{
				if( StaticData.SkillData.Instance.GetArrSkill[index-1].BuffType == (int)type )
				{
					m_timer_keep[index] = forcedTime;
					break;
				}
			}
		}
	}

	// 부틀만 초기화
	public void RemoveSkillObject( int index )
	{
		// Only slot buttons 0-3 are handled. The enemy's lingering effect is destroyed whatever
		// the buff type.
		if( index >= 4)
			return;
		
		UIPanelMain panel = GameRuns.Instance.m_panelMain;
		StaticData.iSkill skill = panel.m_obSkill[index].GetData;
		if( GEnemy.Instance != null )
		{
			GameObject.Destroy(GEnemy.Instance.m_obEffet);
			GEnemy.Instance.m_obEffet = null;
		}

		if( skill.BuffType == (int)GameDefine.eBuffType.EnemySwoon )	// 기절
		{
			if( m_skill01Clip != null )
			{
				AudioManager.Instance.StopAudioClip( m_skill01Clip );
				m_skill01Clip = null;
			}
		}
		else if( skill.BuffType == (int)GameDefine.eBuffType.Health_Percent )	// 체력증가
		{
			// Pulls current health back down to the limit once the health boost ends.
			long lastHp = GPlayer.Instance.GetLastHealthPoint();
			if( GPlayer.Instance.healthPoint > lastHp )
				GPlayer.Instance.healthPoint = lastHp;
			panel.SetLabelUpdate();
		}
		else if( skill.BuffType == (int)GameDefine.eBuffType.ItemDrop_Percent )	// 보물상자
		{
			// The first colleague with an ItemDrop_Percent buff triggers its attack; the loop
			// stops after it.
			foreach( GColleague army in GameRuns.Instance.GetColleague )
			{
				if( army.GetData.BuffType1 == (int)GameDefine.eBuffType.ItemDrop_Percent ||
				    army.GetData.BuffType2 == (int)GameDefine.eBuffType.ItemDrop_Percent )
				{
					army.InvokeAttack();
					break;
				}
			}
		}
	}

	/// <summary>
	/// For slots 0-3, the timers are set to the button's level-scaled maximums before
	/// CreateSkillObject, so the effect code already sees the skill as running. Button 4 gets a
	/// fixed 10 s cooldown at index 29, matching the 10 used as the divisor in
	/// UISkillButton.UpdateTimeProgress.
	/// </summary>
	public void onClickSkill( int index )
	{
		UIPanelMain panel = GameRuns.Instance.m_panelMain;
		if( index < 4 )
		{
			int armyIdnr = GameDefine.Define._armyslotidnr.At( index );
			StaticData.iSkill skill = panel.m_obSkill[index].GetData;
			if( skill.KeepTime > 0 )
				m_timer_keep[armyIdnr] = panel.m_obSkill[index].GetKeepTimeMax();
			if( skill.CoolTime > 0 )
				m_timer_cool[armyIdnr] = panel.m_obSkill[index].GetCoolTimeMax();

			GColleague army = GameRuns.Instance.GetColleague.Find( c => c.Idnr == armyIdnr );
			CreateSkillObject( army );
			army.RunSkill();
		}
		else
		{
			GPlayer.Instance.onClickActionSkill();
			m_timer_cool[29] = 10f;
		}

		GameDefine.Define.Instance.save_information_skilltime();
	}

	/// <summary>
	/// Serializes all 30 values in index order; FromJsonStringCooltime reads them back in the same
	/// order.
	/// </summary>
	public string ToJsonStringCooltime()
	{
		List<float> lst = new List<float>();
		for( int i = 0; i < MAX_SCOUNT; ++ i )
		{
			lst.Add( m_timer_cool[i] );
		}
		return Json.Serialize( lst.ToArray() );
	}
	public string ToJsonStringKeeptime()
	{
		List<float> lst = new List<float>();
		for( int i = 0; i < MAX_SCOUNT; ++ i )
		{
			lst.Add( m_timer_keep[i] );
		}
		return Json.Serialize( lst.ToArray() );
	}

	/// <summary>
	/// Writes the values starting at index 0; entries past the array's length are not written, and
	/// indices past the list keep their current values.
	/// </summary>
	public void FromJsonStringCooltime( string strJsonArray )
	{
		int index = 0;
		List<object> lst = (List<object>)Json.Deserialize( strJsonArray );
		foreach( object obj in lst )
		{
			m_timer_cool[index++] = (float)System.Convert.ToDouble(obj);
		}
	}

	public void FromJsonStringKeeptime( string strJsonArray )
	{
		int index = 0;
		List<object> lst = (List<object>)Json.Deserialize( strJsonArray );
		foreach( object obj in lst )
		{
			m_timer_keep[index++] = (float)System.Convert.ToDouble(obj);
		}
	}
}
